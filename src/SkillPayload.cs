using UnityEngine;

/// <summary>
/// One use of a skill: who casts it, on whom (may be null) and where it aims.
/// </summary>
public class SkillPayload
{
    public Puppet Caster;
    public Puppet Target;
    public ISkill Skill;
    public Vector3 TargetPosition;

    public SkillPayload()
    {
    }

    public SkillPayload(Puppet Caster, Puppet Target, ISkill Skill)
    {
        this.Caster = Caster;
        this.Target = Target;
        this.Skill = Skill;
    }
}
