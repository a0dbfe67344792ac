/*
 * Tracks which Rewired controller player 0 used last and tells listeners when it changes. Update
 * polls LastActiveController each frame, which also rebuilds ActiveControllers as a side effect.
 * It raises OnActiveControllerChanged only when the returned controller differs from the stored
 * one. SetKeybind hands a KeybindImage, its player and the current ActiveControllers to Data to
 * draw the binding. Instance is set in Awake and the object survives scene loads.
 */
using UnityEngine;
using Rewired;

public class ControllerMapManager : MonoBehaviour
{
    public static ControllerMapManager Instance;

    public ControllerMapData Data;

    public Controller ActiveController;
    public Controller[] ActiveControllers;

    public delegate void ActiveControllerChangedDelegate();
    public event ActiveControllerChangedDelegate OnActiveControllerChanged;

    public void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void Update()
    {
        // Only player 0 is polled, so ActiveController and ActiveControllers describe that player
        // alone.
        var newActive = LastActiveController(0);
        if(newActive != ActiveController)
        {
            ActiveController = newActive;
            if(OnActiveControllerChanged != null)
            {
                OnActiveControllerChanged();
            }
        }
    }

    public Controller LastActiveController(int player)
    {
        var playerInstance = ReInput.players.GetPlayer(player);
        var activController = playerInstance.controllers.GetLastActiveController();
        // Keyboard and mouse count as one device. If either was used last, or no joystick is
        // connected, Mouse is returned and both go into ActiveControllers.
        if(activController == playerInstance.controllers.Keyboard || activController == playerInstance.controllers.Mouse ||
            playerInstance.controllers.joystickCount == 0)
        {
            ActiveControllers = new Controller[] {playerInstance.controllers.Mouse, playerInstance.controllers.Keyboard };
            return playerInstance.controllers.Mouse;
        }
        if (activController != null)
        {
            ActiveControllers = new[] { activController };
            return activController;
        }
        // Reached only when no controller has been used yet but a joystick exists, so the first
        // joystick stands in.
        if (playerInstance.controllers.joystickCount > 0)
        {
            ActiveControllers = new [] { playerInstance.controllers.Joysticks[0]  };
            return playerInstance.controllers.Joysticks[0];
        }
        return null;
    }

    public void SetKeybind(KeybindImage keybindImage)
    {
        var player = ReInput.players.GetPlayer(keybindImage.Player);
        Data.SetKeybindImage(keybindImage, player, ActiveControllers);
    }
}
