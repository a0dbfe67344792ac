using UnityEngine;
using Rewired;

/// <summary>
/// The keybind map of the game, used for every controller.
/// </summary>
public class ControllerMapData : ScriptableObject
{
    public IControllerMap KeyboardMap;

    public void SetKeybindImage(KeybindImage keybind, Player player, Controller[] controllers)
    {
        // Keybinds that start before the ControllerMapManager's first Update get no controllers;
        // they stay hidden until the active controller changes and they refresh.
        if (controllers == null)
        {
            controllers = new Controller[0];
        }
        KeyboardMap.SetKeybindImage(keybind, controllers, player);
    }
}
