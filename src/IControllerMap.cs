using Rewired;
using Sirenix.OdinInspector;

/// <summary>
/// How the bindings of one kind of controller are shown on a KeybindImage. Odin-serialized, so
/// that maps can keep dictionaries.
/// </summary>
public abstract class IControllerMap : SerializedScriptableObject
{
    public abstract void SetKeybindImage(KeybindImage keybind, Controller[] controllers, Player player);

    protected InputAction GetAction(string name)
    {
        return ReInput.mapping.GetAction(name);
    }

    protected ActionElementMap ActionElement(InputAction action, Controller controller, Player player)
    {
        return player.controllers.maps.GetFirstElementMapWithAction(controller, action.id, true);
    }
}
