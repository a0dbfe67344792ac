using UnityEngine;

/// <summary>
/// Overlay of one minion: its health bar follows the minion's health, and the overlay goes when
/// the minion does.
/// </summary>
public class MinionUserInterface : MonoBehaviour
{
    public HealthSlider Health;

    Puppet Puppet;

    public void SetPuppet(Puppet puppet)
    {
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
