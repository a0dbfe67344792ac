/*
 * Shows a puppet's health as the fill of an image and follows one HealthComponent at a time.
 * AttachToPuppet clears any earlier subscription, listens for health changes and destruction, and
 * draws the current value at once. DetachPuppet unsubscribes; it runs when the health component or
 * the orb is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthOrb : MonoBehaviour
{
    private HealthComponent HealthComponent;
    public Image OrbImage;

    public void AttachToPuppet(Puppet puppet)
    {
        DetachPuppet();
        this.HealthComponent = puppet.Health;
        this.HealthComponent.OnHealthChanged += HealthChanged;
        this.HealthComponent.OnDestroyed += HealthDestroyed;
        HealthChanged(this.HealthComponent);
    }

    private void HealthDestroyed(HealthComponent HealthComponent)
    {
        DetachPuppet();
    }

    public void DetachPuppet()
    {
        if (this.HealthComponent != null)
        {
            this.HealthComponent.OnDestroyed -= HealthDestroyed;
            this.HealthComponent.OnHealthChanged -= HealthChanged;
            this.HealthComponent = null;
        }
    }

    public void OnDestroy()
    {
        DetachPuppet();
    }
 
    private void HealthChanged(HealthComponent HealthComponent)
    {
        // Fill is the health fraction; for example 30 of 120 fills a quarter of the orb.
        OrbImage.fillAmount = HealthComponent.CurrentHealth / HealthComponent.MaxHealth;
    }
}
