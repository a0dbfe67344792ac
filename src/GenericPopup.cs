/*
 * A popup that moves to the mouse position when it wakes and shows a title and description; the
 * title colour can be set separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericPopup : IPopup
{
    public Text Title;
    public Text Description;

    public void Awake()
    {
        transform.position = Input.mousePosition;
    }

    public void SetDescription(string title, string description)
    {
        Title.text = title;
        Description.text = description;
    }

    public void SetColor(Color color)
    {
        Title.color = color;
    }
}
