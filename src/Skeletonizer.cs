/*
 * Turns enemy corpses and bone items brought near it into spawned skeletons. On each physics step
 * it scans a box around itself for dead puppets owned by the spawn faction's enemies and for
 * chests holding BoneItem. Each match is destroyed and raises a shared bone count. When the count
 * reaches one more than the number of skeletons already spawned, the count resets and a puppet is
 * spawned from SpawnSoul holding StartingItem. The object's transform is also listed in MapData as
 * a flee and resource drop point while it exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skeletonizer : MonoBehaviour
{
	public Transform SpawnPosition;
	public ISoul SpawnSoul;
	public Faction SpawnFaction;
	private int SkeletonsSpawned;
	private int CurrentBoneLevel;

	public IItem BoneItem;
	public LayerMask Mask;
	public LayerMask BodyMask;
	public BoxCollider Collider;

	public IItem StartingItem;

	// Start is called before the first frame update
	void Start()
	{
		MapData.Instance.FleePosition.Add(transform);
		MapData.Instance.DropResourceLocation.Add(transform);

		// Start Spawning
		ItemDispenser[] dispensers = GetComponentsInChildren<ItemDispenser>();
		foreach (var dispenser in dispensers)
		{
			dispenser.StartSpawning();
		}
	}

	public void OnDestroy()
	{
		MapData mapData = MapData.Instance;
		if (mapData)
		{
			mapData.FleePosition.Remove(transform);
			mapData.DropResourceLocation.Remove(transform);
		}
	}

	public void FixedUpdate()
	{
		CheckBodies();
		CheckBones();
	}

	public void CheckBodies()
	{
		Collider[] cols = Physics.OverlapBox(transform.position, Vector3.one * 2, transform.rotation, BodyMask);

		foreach (var col in cols)
		{
			MarionettePuppet marionette = col.GetComponentInParent<MarionettePuppet>();

			if (marionette)
			{
				Puppet puppet = marionette.Puppet;
				if (puppet && !puppet.Health.Alive && SpawnFaction.Enemies.Contains(puppet.OwningPlayer))
				{
					// Destroy waits for the frame's end; hidden now, its other colliders find no
					// MarionettePuppet and the body counts once.
					puppet.gameObject.SetActive(false);
					Destroy(puppet.gameObject);
					CurrentBoneLevel++;
					CheckSpawn();
				}
			}
		}
	}

	public void CheckBones()
	{
		Collider[] cols = Physics.OverlapBox(transform.position, Vector3.one * 2, transform.rotation, Mask);

		foreach (var col in cols)
		{
			var chest = ItemChest.ToItemChest(col.gameObject);
			if (chest && chest.ContainingItem == BoneItem)
			{
				Destroy(chest.gameObject);
				CurrentBoneLevel++;
				CheckSpawn();
			}
		}
	}

	public void CheckSpawn()
	{
		// The cost grows with each spawn: the first skeleton takes 1, the second 2 and the third
		// 3. For example, with SkeletonsSpawned at 2, the third counted body or bone triggers a
		// spawn.
		if (CurrentBoneLevel >= SkeletonsSpawned + 1)
		{
			CurrentBoneLevel = 0;
			SkeletonsSpawned++;

			var puppet = PuppetManager.Instance.SpawnFromSoul(SpawnSoul, SpawnFaction, SpawnPosition.position, SpawnPosition.rotation);
			puppet.AddItem(StartingItem.ConcretizeItem(0, false));
		}
	}
}
