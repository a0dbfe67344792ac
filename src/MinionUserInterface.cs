/*
 * Binds the overlay to one puppet at a time and destroys the overlay when that puppet is
 * destroyed. It unsubscribes first, so no handler outlives the overlay.
 */
using UnityEngine;

/// <summary>
/// Overlay of one minion, showing its health.
/// </summary>
public class MinionUserInterface : MonoBehaviour
{
    public HealthSlider Health;

    Puppet Puppet;

    public void SetPuppet(Puppet puppet)
    {
        // Unhooks any previous puppet, so switching puppets leaves no stale subscription.
        DetachPuppet(Puppet);

        Puppet = puppet;
        Puppet.OnDestroyed += PuppetDestroyed;
        Health.AttachToPuppet(puppet);
    }

    void PuppetDestroyed(Puppet puppet)
    {
        DetachPuppet(puppet);
        Destroy(gameObject);
    }

    void DetachPuppet(Puppet puppet)
    {
        if (puppet != null)
        {
            puppet.OnDestroyed -= PuppetDestroyed;
            Puppet = null;
        }
    }

    public void OnDestroy()
    {
        DetachPuppet(Puppet);
    }
}
