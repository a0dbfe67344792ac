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
