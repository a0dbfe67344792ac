using UnityEngine;

/// <summary>
/// Drops DropItem as a chest where its puppet dies; only once, even if the puppet is resurrected
/// and killed again. Puppet.SetDropOnDeath adds it.
/// </summary>
public class DropItemOnDeath : MonoBehaviour
{
    public IItem DropItem;

    Puppet Puppet;
    HealthComponent Health;

    void Awake()
    {
        Puppet = GetComponent<Puppet>();
        Health = GetComponent<HealthComponent>();
        Health.OnKilled += Killed;
    }

    void Killed(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent)
    {
        Health.OnKilled -= Killed;

        PuppetManager.Instance.SpawnItemChest(DropItem, Puppet.Origin.position, Puppet.Origin.rotation, true);
    }
}
