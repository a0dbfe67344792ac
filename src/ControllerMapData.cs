using UnityEngine;
using Rewired;

/// <summary>
/// The keybind maps of the game: one for mouse and keyboard, one for joysticks.
/// </summary>
[CreateAssetMenu(menuName = "Skeletal Dance Party/Input/Controller Map Data")]
public class ControllerMapData : ScriptableObject
{
    public IControllerMap KeyboardMap;
    public IControllerMap JoystickMap;

    /// <summary>
    /// Hands keybind on to the map of the controllers: the joystick map when a joystick is among
    /// them, the keyboard map otherwise.
    /// </summary>
    public void SetKeybindImage(KeybindImage keybind, Player player, Controller[] controllers)
    {
        // Keybinds that start before the ControllerMapManager's first Update get no controllers;
        // they stay hidden until the active controller changes and they refresh.
        if (controllers == null)
        {
            controllers = new Controller[0];
        }
        MapFor(controllers).SetKeybindImage(keybind, controllers, player);
    }

    IControllerMap MapFor(Controller[] controllers)
    {
        foreach (Controller controller in controllers)
        {
            if (controller.type == ControllerType.Joystick)
            {
                return JoystickMap;
            }
        }
        return KeyboardMap;
    }
}
