using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public abstract class ISoul : ScriptableObject
{
    public abstract Soul ConcretizeSoul(int level = int.MaxValue, bool AllowLevelsBelow = false);
}

[CreateAssetMenu(menuName = "SDS/Souls/Leveled List")]
public class LeveledSoul : ISoul
{
    [TitleGroup("Leveled Soul List")]
    [TableList]
    public LeveledSoulItem[] Souls;

    /// <summary>
    /// Picks among entries at the highest required level not above the player's; e.g. levels 1, 3,
    /// 3, 5 with player level 4 give the two level-3 entries. Empty candidates throw;
    /// AllowLevelsBelow is unused.
    /// </summary>
    public override Soul ConcretizeSoul(int level = int.MaxValue, bool AllowLevelsBelow = false)
    {
        var baselevel = 0;
        foreach (var item in Souls)
        {
            if (item.RequiredLevel <= level)
                if (baselevel < item.RequiredLevel)
                    baselevel = item.RequiredLevel;
        }
        var viable_souls = new List<ISoul>();
        // baselevel <= item.RequiredLevel <= level
        foreach (var item in Souls)
        {
            if (item.RequiredLevel <= level && item.RequiredLevel >= baselevel)
            {
                viable_souls.Add(item.Soul);
            }
        }
        var selected = viable_souls[UnityEngine.Random.Range(0, viable_souls.Count)];
        // Nested lists resolve with the same level.
        return selected.ConcretizeSoul(level);
    }
}

/// <summary>
/// A concrete soul: everything PuppetManager.SpawnFromSoul needs to build a puppet. The name is
/// Name, or a random one from Namepool when RandomName is set.
/// </summary>
public class Soul : ISoul
{
    [TitleGroup("Soul")]
    public string Name;
    [TitleGroup("Soul")]
    public bool RandomName;
    [TitleGroup("Soul")]
    [ShowIf("RandomName", true)]
    public SoulNamepool Namepool;
    [TitleGroup("Soul")]
    public Puppet Body;
    [TitleGroup("Soul")]
    public int Level;

    [TitleGroup("Stats")]
    public float Life;
    [TitleGroup("Stats")]
    public Elements DamageResistance;
    [TitleGroup("Stats")]
    public Elements DamageBonus;

    [TitleGroup("Movement")]
    public float Speed;
    [TitleGroup("Movement")]
    public float AngularSpeed;
    [TitleGroup("Movement")]
    public float Acceleration;

    [TitleGroup("Loadout")]
    public IItem[] Items;
    [TitleGroup("Loadout")]
    public IAIBehaviour[] Behaviours;
    [TitleGroup("Loadout")]
    public ISkill[] Skills;

    /// <summary>
    /// A concrete soul is already what it stands for, whatever the level.
    /// </summary>
    public override Soul ConcretizeSoul(int level = int.MaxValue, bool AllowLevelsBelow = false)
    {
        return this;
    }

    /// <summary>
    /// A runtime copy that can be changed without touching this asset; whoever makes it destroys it.
    /// </summary>
    public Soul Clone()
    {
        return Instantiate(this);
    }
}
