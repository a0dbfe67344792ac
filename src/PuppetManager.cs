/*
 * Creates puppets and item chests in the scene. SpawnFromSoul concretizes a soul, instantiates its
 * body under CharactersRoot and copies stats, name, items, AI behaviours, skills and movement
 * settings onto it. SpawnItemChest picks a chest prefab by the item's rarity, places it under
 * ItemChestRoot and stores the concrete item in it.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class PuppetManager : SerializedMonoBehaviour
{
    public static PuppetManager Instance;
    public ItemChest ItemChestPrefab;
    public Dictionary<ItemRarity, ItemChest> ItemChests;

    public Transform CharactersRoot;
    public Transform ItemChestRoot;

    void Awake()
    {
        Instance = this;
    }

    public Puppet SpawnFromSoul(ISoul Soul, Faction player, Vector3 position, Quaternion rotation){
        // The soul is concretized with int.MaxValue as its first argument; the resulting Level is
        // then used to concretize each of its items.
        var concrete = Soul.ConcretizeSoul(int.MaxValue, false);

        var puppet = Instantiate(concrete.Body, position, rotation, CharactersRoot);
        puppet.Health.MaxHealth = concrete.Life;
        puppet.Health.CurrentHealth = concrete.Life;
        puppet.Health.Resistances = concrete.DamageResistance;
        puppet.OwningPlayer = player;
        puppet.DamageBonus = concrete.DamageBonus;
        puppet.Soul = concrete;

        if(concrete.RandomName)
            puppet.Name = concrete.Namepool.RandomName();
        else
            puppet.Name = concrete.Name;

        foreach(var item in concrete.Items)
            puppet.AddItem(item.ConcretizeItem(concrete.Level, true));

        // The body prefab must carry an AIController, since behaviours are added to it without a
        // null check.
        var ai = puppet.GetComponent<AIController>();
        foreach (var behaviour in concrete.Behaviours)
            ai.AddBehaviour(behaviour);

        foreach (var skill in concrete.Skills)
            puppet.AddSkill(skill);

        // The NavMeshAgent is optional; without one the movement values are simply not applied.
        var agent = puppet.GetComponent<UnityEngine.AI.NavMeshAgent>();
        if(agent){
            agent.speed = concrete.Speed;
            agent.angularSpeed = concrete.AngularSpeed;
            agent.acceleration = concrete.Acceleration;
        }

        return puppet;
    }

    public ItemChest SpawnItemChest(IItem item, Vector3 position, Quaternion rotation, bool CanAutoloot = true){
        item = item.ConcretizeItem(0, false);
        var itemChest = Instantiate(GetItemChest(item), position, rotation, ItemChestRoot);
        itemChest.ContainingItem = item;
        itemChest.CanAutoLoot = CanAutoloot;
        return itemChest;
    }

    ItemChest GetItemChest(IItem item){
        // Throws KeyNotFoundException when ItemChests has no entry for the item's rarity.
        return ItemChests[item.Rarity];
    }
}
