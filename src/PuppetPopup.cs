/*
 * Hover popup that shows a puppet's name in its owner's colour and attaches health and effect
 * displays to it; Awake places it at the mouse.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuppetPopup : IPopup
{
    public Text Name;
    public PuppetEffectsGUIElement PuppetEffects;
    public HealthSlider Health;
  
    public void Awake()
    {
        transform.position = Input.mousePosition;
    }

    public void SetPuppet(Puppet puppet)
    {
        Name.text = puppet.Name;
        Name.color = puppet.OwningPlayer.PlayerColor;
        Health.AttachToPuppet(puppet);
        PuppetEffects.AttachToPuppet(puppet);
    }
}
