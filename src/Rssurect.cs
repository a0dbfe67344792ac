/*
 * Resurrects a dead target at full health: starting the skill plays the caster's animation, the
 * effect applies at once, and only dead targets are valid.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SDS/Skills/Resurrect")]
public class Rssurect : ISkill
{
    public string AnimationName;

    public override void StartUseSkill(SkillPayload payload)
    {
        base.StartUseSkill(payload);
        payload.Caster.PlayAnimation(AnimationName);
    }
    public override void StartSkillEffect(SkillPayload payload)
    {
        ApplySkillEffect(payload);
    }
    public override bool IsValidTarget(SkillPayload payload)
    {
        return payload.Target && !payload.Target.Health.Alive;
    }
    public override void ApplySkillEffect(SkillPayload payload)
    {
        HealthComponent Target = payload.Target.GetComponent<HealthComponent>();
        // Checked again at apply time, so a target that is already alive is left alone, while hit
        // art still attaches.
        if (Target && !Target.Alive)
        {
            Target.Resurrect(Target.MaxHealth);
        }
        AttachHitArt(payload);
    }
}
