/*
 * Shows one puppet effect as an icon and, while hovered, a popup with its name, description and
 * icon. The popup is keyed by this component's instance ID, so exit or destruction removes that
 * same popup; SetEffect must run before MouseOver reads the effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectsIcon : MonoBehaviour
{
    public IPuppetEffect effect;


    public void SetEffect(IPuppetEffect effect)
    {
        this.effect = effect;
        GetComponent<Image>().sprite = effect.Icon;
    }


    public void MouseOver()
    {
        var Popup = GUIManager.Instance.SpawnIconPopup(GetInstanceID());

        Popup.SetDescription(effect.Name, effect.GetDescription(), effect.Icon);
    }

    public void MouseExit()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }

    private void OnDestroy()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }

}
