/*
 * A skill that targets only a dead puppet whose CorpseData allows explosion. Applying it spawns
 * chests of DropItem at the corpse, drops the corpse's own items and destroys the body.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Skills/Corpse explosion")]
public class CorpseExplosion : ISkill
{
	public string AnimationName;
	public IItem DropItem;
	public int ItemsToDrop;

	public override bool IsValidTarget(SkillPayload payload)
	{
		if (!payload.Target || payload.Target.Health.Alive)
		{
			return false;
		}

		CorpseData corpseData = payload.Target.GetComponent<CorpseData>();
		return corpseData && corpseData.CanExplodeCorpse;
	}

	public override void StartUseSkill(SkillPayload payload)
	{
		base.StartUseSkill(payload);

		payload.Caster.PlayAnimation(AnimationName);
	}

	public override void StartSkillEffect(SkillPayload payload)
	{
		ApplySkillEffect(payload);
	}

	public override void ApplySkillEffect(SkillPayload payload)
	{
		AttachHitArt(payload);

		// Each pass spawns a separate chest at the same position, so an ItemsToDrop of 3 gives
		// three chests, and zero or a negative value gives none.
		for (int i = 0; i < ItemsToDrop; i++)
		{
			PuppetManager.Instance.SpawnItemChest(DropItem, payload.Target.Origin.position, Quaternion.identity, true);
		}

		payload.Target.DropAllitems();

		payload.Target.Health.DestroyBody();
	}
}
