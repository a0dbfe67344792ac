/*
 * Tracks a unit's health and life state and broadcasts changes through C# events and a UnityEvent.
 * Damage is reduced by resistances and subtracted through SetHealth; falling to zero or below
 * triggers Death, which clears Alive before notifying listeners. Every health setter ignores calls
 * while the unit is dead, so Resurrect must set Alive before restoring health. DestroyBody works
 * only after death.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthComponent : MonoBehaviour {

    public UnityEvent                       OnKill;
    
    public float                            MaxHealth;
    public float                            CurrentHealth;
    /// <summary>
    /// Alive starts false, so no damage, heal or health set takes effect until Resurrect is called.
    /// </summary>
    public bool                             Alive              = false;
    public Elements                         Resistances;

    [HideInInspector]
    public bool                             BodyDestroyed      = false;

    public delegate void DamageDealt(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent);

    public delegate void Healed(HealPayload Heal, HealthComponent HealthComponent);

    public delegate void HealthDelegate(HealthComponent HealthComponent);

    public delegate void Killed(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent);

    public delegate void Resurrected(HealthComponent HealthComponent);

    public event DamageDealt                OnDamageTaken;
    public event HealthDelegate             OnHealthChanged;
    public event HealthDelegate             OnDestroyed;
    public event Killed                     OnKilled;
    public event Resurrected                OnResurrected;
    public event Healed                     OnHealed;
    public event HealthDelegate             OnBodyDestroyed;

    public void DestroyBody() {
        if (Alive) 
            return;

        // Listeners are notified before the flag is set.
        if (OnBodyDestroyed != null)
            OnBodyDestroyed(this);

        BodyDestroyed = true;
    }

    public void DealDamage(DamagePayload damage) {
        // Damage is ignored on dead units and whenever the game manager is not accepting player
        // input.
        if (!Alive || !GameManager.Instance.AcceptPlayerInput)
            return;

        // A summed result of zero or less changes nothing and raises no event.
        float resultingDamage = Elements.CalculateDamage(damage.Damage, Resistances)
            .AccumulatedDamage();
        if (resultingDamage > 0) {
            // Health is not clamped here: 5 health taking 8 damage leaves -3 and triggers Death.
            SetHealth(CurrentHealth - resultingDamage);
            if (OnDamageTaken != null)
                OnDamageTaken(resultingDamage, damage, this);
            if (CurrentHealth <= 0) 
                Death(resultingDamage, damage);
        }
    }

    public void Kill() {
        if (!Alive)
            return;

        // The health removed is reported as the killing damage, with an empty payload.
        float remainingHealth = CurrentHealth;
        SetHealth(0);
        Death(remainingHealth, new DamagePayload());
    }

    public bool IsDamaged => CurrentHealth < MaxHealth;

    public void Heal(HealPayload Heal) {
        if (!Alive)
            return;

        // E.g. 90 of 100 healed by 25 ends at 100, yet OnHealed still reports the requested 25.
        float newHealth = Mathf.Clamp(CurrentHealth + Heal.Heal, 0, MaxHealth);

        SetHealth(newHealth);
        if (OnHealed != null)
            OnHealed(Heal, this);
    }

    public void SetHealth(float currentHealth) {
        if (!Alive)
            return;

        CurrentHealth = currentHealth;
        if (OnHealthChanged != null)
            OnHealthChanged(this);
    }

    public void SetHealth(float currentHealth, float maxHealth)
    {
        if (!Alive)
            return;

        CurrentHealth = currentHealth;
        MaxHealth = maxHealth;
        if (OnHealthChanged != null)
            OnHealthChanged(this);
    }

    public void Resurrect(float ResurrectedLife) {
        if (Alive)
            return;

        Alive = true;
        // Alive must already be true here, or SetHealth would ignore the value.
        SetHealth(ResurrectedLife);
        if (OnResurrected != null)
            OnResurrected(this);
    }

    private void Death(float resultingDamage, DamagePayload damage) {
        // Alive is cleared before listeners run, so handlers see the unit as dead and any further
        // damage or healing is ignored.
        Alive = false;
        if (OnKilled != null)
            OnKilled(resultingDamage, damage, this);
        OnKill.Invoke();
    }

    public void OnDestroy() {
        if (OnDestroyed != null) OnDestroyed(this);
    }

}
