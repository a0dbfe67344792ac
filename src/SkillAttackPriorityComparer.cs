using System.Collections.Generic;

/// <summary>
/// Orders skills by AttackSkillPriority, lowest first, so the list follows the skill slots.
/// </summary>
public class SkillAttackPriorityComparer : IComparer<ISkill>
{
    public int Compare(ISkill x, ISkill y)
    {
        return x.AttackSkillPriority.CompareTo(y.AttackSkillPriority);
    }
}
