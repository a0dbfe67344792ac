/*
 * An equipment item asset that applies its effects when attached to a puppet. It adds itself to
 * the puppet's equipped list, spawns socket attachments stored under its instance ID, and occupies
 * its slot. It also adds its skills, AI behaviours, resistances and damage bonus. RemoteFromPuppet
 * reverses each of these steps using the same key. The equipped list guards both directions, so a
 * repeated attach or removal has no further effect. OnValidate can derive the editor item value
 * from the stats and skill DPS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "SDS/Items/Equipment")]
public class EquipmentItem : IItem {

    /// <summary>
    /// Odin's "$" prefix in the TitleGroup attributes below reads each group title from these
    /// static strings.
    /// </summary>
    private static readonly string _InspectorEquipmentItem = "Equipment";
    private static string          _InspectorEquipmentItemSkills   = "Skills",
                            _InspectorEquipmentItemAttachment          = "Attachment";

    [TitleGroup("$_InspectorEquipmentItemSkills")]
    public IAIBehaviour[]   AddedStrategies;

    [TitleGroup("$_InspectorEquipmentItemSkills")]
    public ISkill[]         AddedSkills;

    [TitleGroup("$_InspectorEquipmentItem")]
    public Elements         AddedResistances;

    [TitleGroup("$_InspectorEquipmentItem")]
    public Elements         DamageBonus;

    [TitleGroup("$_InspectorEquipmentItemAttachment")]
    [EnumToggleButtons]
    public EquipmentType    EquipmentType;

    [TitleGroup("$_InspectorEquipmentItemAttachment")]
    [EnumToggleButtons]
    public EquipmentSlot    EquipmentSlot;

    [TitleGroup("$_InspectorEquipmentItemAttachment")]
    public SocketAttachmentData[] Attachments;

    [TitleGroup("$_InspectorDescription")]
    public bool             AutoCalculateItemValue;

    [DisableIf(nameof(AutoCalculateItemValue))]
    [TitleGroup("$_InspectorDescription")]
    public Elements         ItemValue;

    public override void OnValidate() {
        base.OnValidate();
        
        if (AutoCalculateItemValue) {
            // The damage bonus is weighted ten times against the resistances, then each
            // damage-dealing skill adds its CalculateDPS result. Skills that are not
            // IDamageDealingSkill add nothing.
            ItemValue = DamageBonus * 10 + AddedResistances;
            
            foreach (ISkill skill in AddedSkills) {
                IDamageDealingSkill damageDealingSkill = skill as IDamageDealingSkill;
                if (damageDealingSkill != null) {
                    ItemValue += damageDealingSkill.CalculateDPS();
                }
            }
        }
    }

    public override string GetDescription() {
        string additionalDesc = Description + " ";

        // Each stat line appears only when its accumulated total is above zero, so an item with no
        // resistances shows no resist line.
        if (AddedResistances.AccumulatedDamage() > 0)
            additionalDesc += $"<b>Resist {AddedResistances.ToColorStringPrecentage()} damage.</b> ";
        if (DamageBonus.AccumulatedDamage() > 0)
            additionalDesc += $"<b>Increase {DamageBonus.ToColorStringPrecentage()} damage.</b> ";
        foreach (ISkill skill in AddedSkills) {
            additionalDesc += skill.GetDescription() + " ";
        }

        string slot = HelperFunctions.EquipmentSlotToString(EquipmentSlot);
        // Only Minion and PlayerOnly append an equip line; any other EquipmentType adds nothing.
        switch (EquipmentType) {
            case EquipmentType.Minion:
                additionalDesc += "\n<i><color=grey>Equippable by <b>Minions</b>" + slot + ".</color></i>";
                break;
            case EquipmentType.PlayerOnly:
                additionalDesc += "\n<i><color=grey>Equippable by <b>Reva</b>" + slot + ".</color></i>";
                break;
        }

        return additionalDesc;
    }

    public override void AttachToPuppet(Puppet Puppet) {
        // The instance ID keys this item's attachment list in the puppet state, so
        // RemoteFromPuppet can find and destroy exactly these objects.
        int                             uniqueIdentifier    = GetInstanceID();
        List<SocketAttachment>          attachments         = new List<SocketAttachment>();

        // Equipping the same item twice is ignored, so its stats, skills and attachments are not
        // added a second time.
        if (Puppet.State.EquippedItems.Contains(this)) {
            return;
        }
        Puppet.State.EquippedItems.Add(this);

        foreach (SocketAttachmentData Attachment in Attachments) {
            attachments.Add(Attachment.AttachedObject.Attach(Puppet.GetSocket(Attachment.SocketName), Puppet,
                Marionette: Puppet.Marionette));
        }
        
        // Indexer assignment replaces any list already stored under this key.
        Puppet.State.Attachments[uniqueIdentifier] = attachments;
        Puppet.State.OccupiedSlots.Add(EquipmentSlot);

        foreach (ISkill skill in AddedSkills) {
            Puppet.AddSkill(skill);
        }

        // Behaviours are added only when the puppet has an AIController; otherwise only skills,
        // attachments and stats apply.
        AIController controller = Puppet.GetComponent<AIController>();
        if (controller) {
            foreach (IAIBehaviour strategy in AddedStrategies) {
                controller.AddBehaviour(strategy);
            }
        }

        // These additions are undone by the matching subtractions in RemoteFromPuppet, so the two
        // methods must stay symmetric.
        Puppet.Health.Resistances                          += AddedResistances;
        Puppet.DamageBonus                                 += DamageBonus;
    }

    public override void RemoteFromPuppet(Puppet Puppet) {
        // Removing an item that is not equipped does nothing, which also keeps the keyed
        // attachment lookup below from running without an entry.
        if (!Puppet.State.EquippedItems.Contains(this)) {
            return;
        }

        List<SocketAttachment> attachments = Puppet.State.Attachments[GetInstanceID()];
        foreach (SocketAttachment Attachment in attachments) {
            Destroy(Attachment.gameObject);
        }
        attachments.Clear();

        Puppet.State.Attachments.Remove(GetInstanceID());
        
        foreach (ISkill skill in AddedSkills) {
            Puppet.RemoveSkill(skill);
        }

        AIController controller = Puppet.GetComponent<AIController>();
        if (controller) {
            foreach (IAIBehaviour strategy in AddedStrategies) {
                controller.RemoveBehaviour(strategy);
            }
        }

        Puppet.State.OccupiedSlots.Remove(EquipmentSlot);
        Puppet.Health.Resistances                          -= AddedResistances;
        Puppet.DamageBonus                                 -= DamageBonus;
        // The item leaves the equipped list last, after all its effects have been reverted.
        Puppet.State.EquippedItems.Remove(this);
    }

    public override GameObject ItemChestModel() {
        // The chest shows the first attachment's object; an item with no attachments returns null.
        if (Attachments.Length > 0) {
            return Attachments[0].AttachedObject.gameObject;
        }
        
        return null;
    }

}
