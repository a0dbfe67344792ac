/*
 * Spawns the minion overlay UI for this puppet, at start or on its first damage, depending on the
 * two flags.
 */
using UnityEngine;

public class ThinkVisualizer : MonoBehaviour
{
	public bool SpawnAtStart;
	public bool SpawnAtDamage;
	bool Spawned;

	void Start()
	{
		if( SpawnAtStart )
		{
			MinionOverlaymanager.Instance.SpawnInterfaceFor( GetComponent<Puppet>() );
			Spawned = true;
		}

		if( SpawnAtDamage )
		{
			var hp = GetComponent<HealthComponent>();
			if( hp )
			{
				hp.OnDamageTaken += DamageTaken;
			}
		}
	}

	void DamageTaken( float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent )
	{
		// Once Spawned is set, every later damage event does nothing, so at most one UI is
		// spawned.
		if( !Spawned )
		{
			Spawned = true;
			GetComponent<HealthComponent>().OnDamageTaken += DamageTaken;
			MinionOverlaymanager.Instance.SpawnInterfaceFor( GetComponent<Puppet>() );
		}
	}
}
