using UnityEngine;

/// <summary>
/// The "Talk to" skill: valid on a puppet carrying a SkillTarget. Its effect is the
/// TargetedBySkill call of StartUseSkill, which the target's InteractionReciever answers.
/// </summary>
public class InteractWith : ISkill
{
    public override bool IsValidTarget(SkillPayload payload)
    {
        return payload.Target && payload.Target.GetComponent<SkillTarget>();
    }

    public override void StartSkillEffect(SkillPayload payload)
    {
        ApplySkillEffect(payload);
    }

    public override void ApplySkillEffect(SkillPayload payload)
    {
    }
}
