using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists on a popup the actions the player can take, one line each: the key bound to the input
/// and what it does.
/// </summary>
public class PopupAction : MonoBehaviour
{
    public Text ActionLinePrefab;
    public Transform ActionContainer;

    public void AddPupupAction(string inputName, string label)
    {
        Text line = Instantiate(ActionLinePrefab, ActionContainer);
        line.text = label;
        line.GetComponentInChildren<KeybindImage>().Keybind = inputName;
    }
}
