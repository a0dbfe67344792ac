/*
 * Moves an on-screen cursor with the mouse or a gamepad, reading Rewired player 0 and following
 * whichever of the two was used last. While enabled it hides and confines the hardware cursor
 * every frame, and OnDisable restores it. Position and ToRay let other code cast camera rays from
 * the cursor, and the two hover methods set HoverOverGameArea.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUserInterfaceCursor : MonoBehaviour
{
    Rewired.Player InputPlayer;

    public static PlayerUserInterfaceCursor Instance;

    public float Speed;
    public bool UseMouse;
    public float MaxRadius;

    RectTransform parent;

    public bool HoverOverGameArea;

    private void Start()
    {
        Instance = this;
        InputPlayer = Rewired.ReInput.players.GetPlayer(0);
        parent = transform.parent.GetComponent<RectTransform>();
    }

    public Vector2 Position()
    {
        return transform.position;
    }

    public Ray ToRay()
    {
        return Camera.main.ScreenPointToRay(Position());
    }

    public void OnEnable()
    {

    }

    public void OnDisable()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    void Update()
    {
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = false;

        Rewired.Controller Controller = InputPlayer.controllers.GetLastActiveController();

        if (Controller != null)
        {
            // Other controller types and a null controller leave the last choice in place, so the
            // cursor keeps its current mode.
            if (Controller.type == Rewired.ControllerType.Mouse)
            {
                UseMouse = true;
            }
            else if (Controller.type == Rewired.ControllerType.Joystick)
            {
                UseMouse = false;
            }
        }

        if (UseMouse)
        {
            transform.position = Input.mousePosition;
        }
        else
        {
            // The radius is recomputed each frame so it follows any change in the parent's size.
            MaxRadius = (parent.sizeDelta.y / 2) ;

            Vector2 Move = InputPlayer.GetAxis2D("Cursor Horizontal", "Cursor Vertical") * Speed;

            // Gamepad movement is clamped to a circle around the parent's centre: with a 1920x1080
            // parent the centre is (960, 540) and the cursor stays within 540 pixels of it.
            transform.position = Vector2.ClampMagnitude((Vector2)transform.position + Move - parent.sizeDelta / 2, MaxRadius) + parent.sizeDelta / 2; 
        }
    }

    public void StartHoverGamerArea()
    {
        HoverOverGameArea = true;
    }

    public void EndHoverGameArea()
    {
        HoverOverGameArea = false;
    }

}
