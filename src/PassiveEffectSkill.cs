/*
 * A skill that is never cast and only keeps one puppet effect on its owner. Adding the skill
 * attaches that effect with the puppet as both target and caster. Removing the skill finds the
 * matching active instance and hands it back to the effect to detach. Descriptions replace $Effect
 * with the effect's own description.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Skills/Passive Effect")]
public class PassiveEffectSkill : ISkill
{
    public IPuppetEffect PassiveEffect;

    public override bool IsValidTarget(SkillPayload payload)
    {
        return false;
    }

    protected override void GUIDrawDescritionHelp()
    {
        base.GUIDrawDescritionHelp();
        GUILayout.Label("$Effect - Passive effect description");
    }

    protected override string ReplaceDescriptionPlaceholders(string s)
    {
        s = base.ReplaceDescriptionPlaceholders(s);
        s = s.Replace("$Effect", string.Empty + PassiveEffect.GetDescription());
        return s;
    }

    public override bool CanCastSkill(Puppet Caster)
    {
        return false;
    }

    public override void StartUseSkill(SkillPayload payload)
    {
    }

    public override void AddedToPuppet(Puppet puppet)
    {
        PassiveEffect.AttachToPuppet(puppet, puppet);
    }

    public override void RemovedFromPuppet(Puppet puppet)
    {
        // Only the first instance of this effect cast by this puppet is detached, so a second copy
        // stays active.
        foreach (var instance in puppet.State.ActiveEffects)
        {
            if (instance.Effect == this.PassiveEffect && instance.Caster == puppet)
            {
                PassiveEffect.RemoteFromPuppet(puppet, instance);
                return;
            }
        }
    }

    public override void StartSkillEffect(SkillPayload payload)
    {
    }

    public override void ApplySkillEffect(SkillPayload payload)
    {
    }
}
