/*
 * Mirrors one puppet's health on a slider: AttachToPuppet subscribes to the health component's
 * events, and each health change rescales the slider to run from 0 to max health and sets its
 * value. Damage briefly enables a flash image. DetachPuppet runs on destroy or when the health
 * component reports destruction, and removes the same handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HealthSlider : MonoBehaviour {

    HealthComponent HealthComponent;

    Slider Slider;


    /// <summary>
    /// Ridiculously, this is the only way to change the image brightness.
    /// </summary>
    public Image FlashImage;

    static float FlashImageTime = 0.2f;

    public void Awake()
    {
        Slider = GetComponent<Slider>();
    }

    public void AttachToPuppet(Puppet puppet)
    {
        // Drops any earlier subscription first, so reattaching does not leave the old health
        // component driving this slider.
        DetachPuppet();

        HealthComponent = puppet.Health;

        // Register the events we need.
        HealthComponent.OnHealthChanged += HealthChanged;

        // The damage handler is only added when FlashImage is set; DetachPuppet uses the same test
        // to remove it.
        if (FlashImage)
        {
            HealthComponent.OnDamageTaken += DamageTaken;
        }

        HealthComponent.OnDestroyed += HealthDestroyed;

        // Bootstrap the slider by doing a fake health update.
        HealthChanged(HealthComponent);
    }

    void DamageTaken(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent)
    {
        // pop the image.
        if (ResultingDamage > 0 && !IsInvoking("ResetFlash"))
        {
            // Skips when a reset is already pending, so repeated hits within 0.2 s do not extend
            // the flash, and damage of zero or less never flashes.
            FlashImage.enabled = true;
            Invoke("ResetFlash", FlashImageTime);
        }
    }

    void ResetFlash()
    {
        FlashImage.enabled = false;
    }

    void HealthDestroyed(HealthComponent HealthComponent)
    {
        DetachPuppet();
    }

    public void DetachPuppet()
    {
        if (HealthComponent != null)
        {
            // Unregister from events.
            HealthComponent.OnDestroyed -= HealthDestroyed;
            HealthComponent.OnHealthChanged -= HealthChanged;
            if (FlashImage)
            {
                HealthComponent.OnDamageTaken -= DamageTaken;
            }

            HealthComponent = null;
        }
    }

    public void OnDestroy()
    {
        DetachPuppet();
    }

    void HealthChanged(HealthComponent HealthComponent)
    {
        // Update the slider.
        Slider.maxValue = HealthComponent.MaxHealth;
        Slider.minValue = 0;
        Slider.value = HealthComponent.CurrentHealth;
    }
}
