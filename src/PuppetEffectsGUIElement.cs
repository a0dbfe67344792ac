/*
 * Keeps the effect icons under this object in step with one puppet. Every effect that is added or
 * removed rebuilds all icons from the puppet's active effects, and the element hides itself when
 * no effects are active. Attaching subscribes and rebuilds at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds stuff for our Puppet status
/// </summary>
public class PuppetEffectsGUIElement : MonoBehaviour
{
    Puppet Puppet;
    public EffectsIcon EffectsPrefab;
    Transform EffectsContainer;
    List<EffectsIcon> EffectsIcons = new List<EffectsIcon>();

    public void Awake()
    {
        EffectsContainer = transform;
    }

    public void AttachToPuppet(Puppet puppet)
    {
        // Unsubscribes from any earlier puppet; a null argument does nothing, so the first attach
        // passes straight through.
        DetachPuppet(this.Puppet);

        this.Puppet = puppet;

        puppet.OnEffectAdded += EffectChanged;
        puppet.OnEffectRemoved += EffectChanged;
        puppet.OnDestroyed += DetachPuppet;

        // Builds the first set of icons; EffectChanged ignores its effect argument, so null is
        // enough here.
        EffectChanged(null, puppet);
    }

    public void DetachPuppet(Puppet Puppet)
    {
        // Unregister from events.
        if (Puppet != null)
        {
            Puppet.OnEffectAdded -= EffectChanged;
            Puppet.OnEffectRemoved -= EffectChanged;
            Puppet.OnDestroyed -= DetachPuppet;

            this.Puppet = null;
        }
    }

    public void OnDestroy()
    {
        DetachPuppet(Puppet);
    }

    void EffectChanged(EffectInstance newEffect, Puppet puppet)
    {
        foreach (EffectsIcon icon in EffectsIcons)
        {
            Destroy(icon.gameObject);
        }

        EffectsIcons.Clear();

        foreach (var effect in puppet.State.ActiveEffects)
        {
            if (effect.Effect.VisibleInUI)
            {
                EffectsIcon icon = Instantiate(EffectsPrefab, EffectsContainer);

                icon.SetEffect(effect.Effect);

                EffectsIcons.Add(icon);
            }
        }

        // Counts every active effect, including ones hidden from the UI, so a puppet whose effects
        // are all hidden leaves the element active but empty.
        gameObject.SetActive(puppet.State.ActiveEffects.Count > 0);
    }
}
