using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists on a popup the actions the player can take, one line each: the key bound to the input
/// and what it does.
/// </summary>
public class PopupAction : MonoBehaviour
{
    /// <summary>
    /// One line: its Text is the label, and a KeybindImage below it shows the key.
    /// </summary>
    public Text ActionLinePrefab;

    /// <summary>
    /// Where the lines go, in the order they are added.
    /// </summary>
    public Transform ActionContainer;

    /// <summary>
    /// inputName is a Rewired action name such as "Telekinesis Spell". The keybind looks its key
    /// up when it starts.
    /// </summary>
    public void AddPupupAction(string inputName, string label)
    {
        Text line = Instantiate(ActionLinePrefab, ActionContainer);
        line.text = label;
        line.GetComponentInChildren<KeybindImage>().Keybind = inputName;
    }
}
