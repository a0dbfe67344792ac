/*
 * While its own HealthComponent lives, spawns a puppet from SpawnSoul at SpawnLocation on a timer,
 * as long as fewer than MaxSpawnedUnits are alive. Each spawned puppet is given AttackBehaviour.
 * Spawned puppets are tracked until they are killed, and each death frees a slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
	public Transform SpawnLocation;
	public ISoul SpawnSoul;
	public Faction SpawnFaction;
	public IAIBehaviour AttackBehaviour;
	public int Level;
	public int MaxSpawnedUnits;
	List<Puppet> SpawnedUnits = new List<Puppet>();

	public void Start()
	{
		// The first spawn comes after 60 s, then one every 60 s.
		InvokeRepeating( "SpawnPuppet", 60, 60 );

		GetComponent<HealthComponent>().OnKilled += Killed;
	}

	void Killed( float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent )
	{
		// Stops spawning and detaches from the surviving puppets' death events.
		CancelInvoke( "SpawnPuppet" );
		foreach( var puppet in SpawnedUnits )
		{
			puppet.Health.OnKilled -= SpawnedPuppetKilled;
		}
	}

	public void SpawnPuppet()
	{
		if( SpawnedUnits.Count < MaxSpawnedUnits )
		{
			Puppet puppet = PuppetManager.Instance.SpawnFromSoul( SpawnSoul.ConcretizeSoul( Level ), SpawnFaction, SpawnLocation.position, SpawnLocation.rotation );
			var aicontroller = puppet.GetComponent<AIController>();
			aicontroller.AddBehaviour( AttackBehaviour );
			puppet.Health.OnKilled += SpawnedPuppetKilled;
			SpawnedUnits.Add( puppet );
		}
	}

	void SpawnedPuppetKilled( float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent )
	{
		HealthComponent.OnKilled -= SpawnedPuppetKilled;
		SpawnedUnits.Remove( HealthComponent.GetComponent<Puppet>() );
	}
}
