/*
 * A consumable item asset that heals the puppet it is attached to by a fixed amount, with that
 * puppet as the heal's source. Its description fills a "$Healing" placeholder with the amount.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Items/ Healing Item")]
public class HealingItem : IItem
{

    [TitleGroup("$_InspectorHealingItem")]
    public float Healing;
    public GameObject ItemChestVisualModel;

    private static string _InspectorHealingItem = "Healing item";

    public override void AttachToPuppet(Puppet Puppet)
    {
        HealPayload payload = new HealPayload {
            Heal = Healing,
            Source = Puppet,
            Visual = true
        };
        Puppet.Health.Heal(payload);
    }

    public override string GetDescription()
    {
        // E.g. with Healing of 25, "Restores $Healing health" becomes "Restores 25 health",
        // followed by the usage note.
        return Description.Replace("$Healing", string.Empty + Healing) + "\n<i><color=grey>Usable by <b>Reva</b> and <b>Minions</b>.</color></i>";
    }

    public override void RemoteFromPuppet(Puppet Puppet)
    {
    }

    public override GameObject ItemChestModel() {
        return ItemChestVisualModel;
    }

}
