using UnityEngine;
public class DropCarriedItemsOnDeath : MonoBehaviour {

    private Puppet Puppet;

    // Start is called before the first frame update
    void Start() {
        this.Puppet = this.GetComponent<Puppet>();
        // Subscribed in Start, so the Puppet and its Health must exist before then.
        this.Puppet.Health.OnKilled += this.Killed;
    }

    private void Killed(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent) {
        this.Puppet.DropAllitems();
    }
}
