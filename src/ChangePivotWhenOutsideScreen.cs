/*
 * Keeps a UI element beside the mouse cursor and flips its pivot so it stays inside the parent
 * rectangle. Awake and Update both run UpdatePosition, which picks an offset from the current
 * pivot, lets ChangePivotIfNeeded set a new pivot, then moves the element to the mouse.
 */
using UnityEngine;

public class ChangePivotWhenOutsideScreen : MonoBehaviour
{
    RectTransform rect;
    RectTransform parent;
    Vector2 translation;
    float XDist = 20f;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        parent = transform.parent.GetComponent<RectTransform>();
        UpdatePosition();
    }

    public void Update()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        translation = Vector2.zero;

        // With a right-edge pivot the element sits left of the cursor with no gap; otherwise it is
        // shifted XDist to the right.
        if (rect.pivot.x == 1)
        {
            translation.x = 0;
        }
        else
        {
            translation.x  = XDist;
        }

        ChangePivotIfNeeded();

        transform.position = (Vector2)Input.mousePosition + translation;
    }

    private void ChangePivotIfNeeded()
    {
        Vector2 ParentSize = parent.sizeDelta;
        Vector2 selfSize = rect.sizeDelta;
        // The test uses last frame's position, since the position is set after this call.
        Vector2 myPosition = transform.position;

        float Vertical = 1;

        if (myPosition.y - selfSize.y < 0)
        {
            Vertical = 0;
        }

        float Horisontal = rect.pivot.x;

        // Between the two thresholds the x pivot keeps its value, which stops flicker: with a
        // parent 1000 wide, an element 200 wide and XDist 20, the pivot becomes 1 past x 800,
        // becomes 0 below 780, and is unchanged between them.
        if (myPosition.x + selfSize.x > ParentSize.x)
        {
            Horisontal = 1;
        }
        else if(myPosition.x + selfSize.x + XDist < ParentSize.x)
        {
            Horisontal = 0;
        }

        rect.pivot = new Vector2(Horisontal, Vertical);
    }
}
