/// <summary>
/// Hits a living enemy target with Damage, raised by the caster's DamageBonus.
/// </summary>
public class IDamageDealingSkill : ISkill
{
    public Elements Damage;

    public override bool IsValidTarget(SkillPayload payload)
    {
        // The target is tested for null and for being alive before OwningPlayer is read. A missing
        // or dead target is therefore rejected without reaching the faction test.
        return payload.Target && payload.Target.Health.Alive && payload.Caster.OwningPlayer.IsEnemy(payload.Target.OwningPlayer);
    }

    public override void StartSkillEffect(SkillPayload payload)
    {
        ApplySkillEffect(payload);
    }

    public override void ApplySkillEffect(SkillPayload payload)
    {
        AttachHitArt(payload);

        payload.Target.Health.DealDamage(new DamagePayload
        {
            Damage = Damage.ApplyBonusDamage(payload.Caster.DamageBonus),
            Source = payload.Caster
        });
    }

    public Elements CalculateDPS()
    {
        // Damage divided by CooldownTime, ignoring cast time. For example, a 2 s cooldown yields
        // half the skill's Damage per second.
        return Damage / CooldownTime;
    }

    protected override string ReplaceDescriptionPlaceholders(string s)
    {
        s = base.ReplaceDescriptionPlaceholders(s);
        s = s.Replace("$Damage", Damage.ToColorString());
        return s;
    }
}
