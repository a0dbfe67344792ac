/*
 * Small icon for one puppet, with its health slider and a highlight shown when selected. Hovering
 * spawns a puppet popup owned by this icon's instance ID. Leaving or destroying the icon removes
 * that popup only if it still belongs to this icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuppetIcon : MonoBehaviour
{
    [HideInInspector]
    public Puppet Puppet;

    public HealthSlider Health;
    public Image Selected;

    public void SetSelected(bool selected)
    {
        Selected.enabled = selected;
    }
    
    public void SetPuppet(Puppet puppet)
    {
        this.Puppet = puppet;
        Health.AttachToPuppet(puppet);
    }

    public void MouseOver()
    {
        var popup = GUIManager.Instance.SpawnPuppetPopup(GetInstanceID());
        popup.SetPuppet(this.Puppet);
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
