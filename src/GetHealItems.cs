/*
 * Rates a healing item once the puppet's health fraction is at or below HealIfUnderPercentage,
 * scoring highest when the heal amount matches the health lost.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "DRABETRO/AI/ItemEvaluation/Get Heal Items")]
public class GetHealItems : IItemEvaluation
{
    public float HealIfUnderPercentage; //from 0 to 1
    
    public override float ItemValue(IItem item, Puppet Puppet)
    {
        float currentHealthPercentage = Puppet.Health.CurrentHealth / Puppet.Health.MaxHealth;

        if (currentHealthPercentage > HealIfUnderPercentage)
            return 0f;

        HealingItem healingItem = item as HealingItem;
        if (healingItem)
        {
            float lostHealth = Puppet.Health.MaxHealth - Puppet.Health.CurrentHealth;
            // Example: max 100 and current 40 leave 60 lost. Healing 50 gives (100 - |60 - 50|) /
            // 100 = 0.9, and healing 60 gives 1.
            return (Puppet.Health.MaxHealth - Mathf.Abs(lostHealth - healingItem.Healing)) / Puppet.Health.MaxHealth;
        }
        return 0f;
    }
}
