/*
 * Marks a place where one character is created from a soul asset, then relays that character's
 * health events to UnityEvents wired in the editor. SpawnPuppet works out the level and creates
 * the puppet through PuppetManager. It then hooks the kill, damage and body-destroyed events,
 * deactivates this spawn object and stores the result in SpawnedCharacter, which the other public
 * methods act on. In the editor a gizmo shows the body size, faction color, soul name and the
 * soul's item names.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;

public class PuppetSpawnPoint : MonoBehaviour
{
    public UnityEvent OnKilled;
    public UnityEvent OnAlmostKilled;
    public UnityEvent OnBodyDestroyed;
    public Puppet.PuppetDelegate OnPuppetSpawned;
    #region [Spawning]

    /// <summary>
    /// Once health falls to this value or below, OnAlmostKilled fires and DamageTaken unhooks
    /// itself.
    /// </summary>
    static float AlmostKilledHealth = 3;

    [AssetList]
    [Required]
    public ISoul soul;

    [AssetList]
    [Required]
    public Faction player;

    [AssetList]
    public IItem ItemDrop;

    const float PuppetHeight = 1.56f;
    const float PuppetRadius = 0.4f;

    public Puppet SpawnedCharacter
    {
        get; private set;
    }

    public int BaseLevel;
    public bool IncreaseLevelPerDepth;

    public bool KillAfterSpawn;

    public void AddBehaviour(IAIBehaviour behaviour)
    {
        if (SpawnedCharacter && SpawnedCharacter.Health.Alive)
        {
            AIController Controller = SpawnedCharacter.GetComponent<AIController>();
            if (Controller)
            {
                Controller.AddBehaviour(behaviour);
            }
        }
    }

    public void Resurect()
    {
        if (SpawnedCharacter)
        {
            SpawnedCharacter.Health.Resurrect(SpawnedCharacter.Health.MaxHealth);
        }
    }

    public void HealFully()
    {
        if (SpawnedCharacter)
        {
            SpawnedCharacter.Health.Heal(new HealPayload { Heal = SpawnedCharacter.Health.MaxHealth });
        }
    }

    public void SpawnPuppet()
    {
        // Without a PuppetManager nothing is spawned and no error is logged.
        if (PuppetManager.Instance == null) return;

        int level = BaseLevel;
        if (IncreaseLevelPerDepth)
        {
            // When a DunGen Tile parent exists, the scenario's level for the dungeon depth replaces
            // BaseLevel instead of adding to it. Outside a tile, BaseLevel is used.
            DunGen.Tile tile = GetComponentInParent<DunGen.Tile>();
            if (tile)
            {
                level = CalculateDungeonData.CalculateDepth(tile);
                // The tile's depth is first computed as a raw level, then mapped by the scenario
                // against the map's maximum depth.
                level = MapData.Instance.Scenario.MapItemLevel(level, MapData.Instance.MaxDepth);
            }
        }

        // The soul is concretized at the computed level; a null soul skips this and is reported as
        // an error below.
        ISoul Concrete = soul != null ? soul.ConcretizeSoul(level, false) : null;

        if (soul != null)
        {
            Puppet Spawned = PuppetManager.Instance.SpawnFromSoul(Concrete, player, transform.position, transform.rotation);
            Spawned.SetDropOnDeath(ItemDrop);

            // These three handlers forward the spawned puppet's health events to this spawn
            // point's UnityEvents.
            Spawned.Health.OnKilled += PuppetKilled;
            Spawned.Health.OnDamageTaken += DamageTaken;
            Spawned.Health.OnBodyDestroyed += BodyDestroyed;

            Debug.Log("Spawning puppet for level " + level + ": " + Spawned.name);

            gameObject.SetActive(false);

            SpawnedCharacter = Spawned;

            if (KillAfterSpawn)
            {
                // The kill is scheduled by method name 0.2 s after spawning.
                Invoke("Kill", 0.2f);
            }

            if (OnPuppetSpawned != null)
            {
                OnPuppetSpawned(Spawned);
            }
        }
        else
        {
            Debug.LogError("Trying to spawn null actor at " + gameObject.name);
        }
    }

    private void BodyDestroyed (HealthComponent HealthComponent)
    {
        OnBodyDestroyed.Invoke();
    }

    /// <summary>
    /// Checks CurrentHealth after the hit: with AlmostKilledHealth at 3, a hit leaving 2.5 fires
    /// OnAlmostKilled and unhooks the handler, so later hits never fire it again. A value of 0 also
    /// passes the check.
    /// </summary>
    private void DamageTaken (float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent)
    {
        if (HealthComponent.CurrentHealth <= AlmostKilledHealth) {
            SpawnedCharacter.Health.OnDamageTaken -= DamageTaken;
            OnAlmostKilled.Invoke();
        }
    }

    void Kill()
    {
        SpawnedCharacter.Health.Kill();
    }

    void PuppetKilled(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent)
    {
        OnKilled.Invoke();
    }

    /// <summary>
    /// Needs a spawned puppet with an AIController. The target is copied once from the transform's
    /// current position, so later movement of that transform is not followed.
    /// </summary>
    public void SetDestination(Transform t)
    {
        AIController Controller = SpawnedCharacter.GetComponent<AIController>();
        Controller.state.TargetPosition = t.position;
    }

    public void DestroyPuppet()
    {
        // Destroys the spawned puppet's whole GameObject, which runs Puppet.OnDestroy.
        Destroy(SpawnedCharacter.gameObject);
    }

    #endregion

    #region [Gizmos]
    public void OnDrawGizmos()
    {
        if (soul == null) return;
        
        if (player == null) Gizmos.color = Color.grey;
        else Gizmos.color = player.PlayerColor;

        // The box is PuppetRadius wide and spans from the ground to PuppetHeight, and the sphere
        // is centred on its top.
        Gizmos.DrawWireCube(transform.position + Vector3.up * PuppetHeight / 2, new Vector3(PuppetRadius, PuppetHeight, PuppetRadius));
        Gizmos.DrawWireSphere(transform.position + Vector3.up * PuppetHeight, PuppetRadius);

        HelperFunctions.GizmosDrawString(soul.name, transform.position + Vector3.up * (PuppetHeight + 0.4f), null);

        Soul soulActual = soul as Soul;
        if (soulActual)
        {
            string Names = string.Empty;
            foreach (IItem item in soulActual.Items)
            {
                // Each name is followed by a comma and space, so two items give "Sword, Shield, ".
                Names += item.Name + ", ";
            }

            HelperFunctions.GizmosDrawString(Names, transform.position + Vector3.up * (PuppetHeight + 0.2f), null);
        }
    }
    #endregion
}
