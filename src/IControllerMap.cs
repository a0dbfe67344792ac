using Rewired;
using Sirenix.OdinInspector;

/// <summary>
/// How the bindings of one kind of controller are shown on a KeybindImage. Subclasses say how;
/// the lookups of actions and bound elements are shared here. Odin-serialized, so that maps can
/// keep dictionaries.
/// </summary>
public abstract class IControllerMap : SerializedScriptableObject
{
    /// <summary>
    /// Shows on keybind the element bound to its action on the given controllers.
    /// </summary>
    public abstract void SetKeybindImage(KeybindImage keybind, Controller[] controllers, Player player);

    /// <summary>
    /// The input action of that name, or null when there is none.
    /// </summary>
    protected InputAction GetAction(string name)
    {
        return ReInput.mapping.GetAction(name);
    }

    /// <summary>
    /// The element of controller that the player has bound to action, or null when none is.
    /// </summary>
    protected ActionElementMap ActionElement(InputAction action, Controller controller, Player player)
    {
        return player.controllers.maps.GetFirstElementMapWithAction(controller, action.id, true);
    }
}
