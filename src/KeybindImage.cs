/*
 * UI element that shows the control bound to action Keybind for the given Player. It redraws
 * through ControllerMapManager.SetKeybind on Start and whenever the active controller changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class KeybindImage : MonoBehaviour
{
    public string Keybind;
    public int Player;

    [HideInInspector]
    public Image Image;
    [HideInInspector]
    public Text Text;

    // Use this for initialization
    void Start()
    {
        // Image and Text are cached before the first redraw because the controller map writes into
        // them.
        Image = GetComponent<Image>();
        Text = GetComponentInChildren<Text>();
        UpdateKeybind();
        ControllerMapManager.Instance.OnActiveControllerChanged += ActiveControllerChanged;
    }

    void ActiveControllerChanged()
    {
        UpdateKeybind();
    }

    public void OnDestroy()
    {
        // Checks that the manager still exists, since it may be destroyed before this object.
        if (ControllerMapManager.Instance)
        {
            ControllerMapManager.Instance.OnActiveControllerChanged -= ActiveControllerChanged;
        }
    }

    public void UpdateKeybind()
    {
        ControllerMapManager.Instance.SetKeybind(this);
    }
}
