/*
 * Scores an item for an AI puppet. Equipment scores only when the puppet can use it and it beats
 * whatever fills its slot. When IncludeHealingItems is set, a healing item gets a fixed score
 * while the puppet is below full health.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "DRABETRO/AI/ItemEvaluation/GetBetterEquipment")]
public class GetBetterEquipment : IItemEvaluation
{
    public bool IncludeHealingItems;
    

    public override float ItemValue(IItem item, Puppet Puppet)
    {
        EquipmentItem equipmentItem = item as EquipmentItem;
        if (equipmentItem)
        {
            if (!Puppet.CanUseItem(equipmentItem))
                return 0f;

            EquipmentItem otherItem = Puppet.GetItemInSlot(equipmentItem.EquipmentSlot);
            if(!otherItem) // Slot is still free
                return ItemRealValue(equipmentItem, Puppet);
            
            // An item that scores the same as the equipped one returns 0, so the AI does not swap
            // on a tie.
            float itemValue = ItemRealValue(equipmentItem, Puppet);
            float otherItemValue = ItemRealValue(otherItem, Puppet);

            if (itemValue > otherItemValue)
                return itemValue;

            return 0;
        }

        if(IncludeHealingItems)
        {
            HealingItem healingItem = item as HealingItem;
            if(healingItem)
            {
                bool NeedHealing = Puppet.Health.CurrentHealth < Puppet.Health.MaxHealth;

                if(NeedHealing)
                {
                    return 2f;
                }

            }
        }

        return 0f;

    }

    private float ItemRealValue(EquipmentItem item, Puppet puppet)
    {
        // The final +0.1 lifts the result by a fixed amount, so even an item whose
        // AccumulatedDamage comes out as 0 still scores 0.1 rather than the 0 used for rejected
        // items.
        return ((puppet.DamageBonus + new Elements(0.01f, 0.01f, 0.01f)) * item.ItemValue).AccumulatedDamage() + 0.1f;
    }
}
