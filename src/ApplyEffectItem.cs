/*
 * A consumable item asset that hands the puppet it is attached to over to its effect, and fills a
 * "$Effect" placeholder in its description with the effect's own text. Removing it does nothing.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Items/Apply Effect Item")]
public class ApplyEffectItem : IItem {

    [TitleGroup("$_InspectorEffect")]
    public IPuppetEffect    Effect;
    public GameObject       ItemChestVisualModel;

    private static string   _InspectorEffect = "Effect item";

    public override void AttachToPuppet(Puppet Puppet) {
        // The same puppet fills both arguments of the effect's attach call.
        Effect.AttachToPuppet(Puppet, Puppet);
    }

    public override string GetDescription() {
        return Description.Replace("$Effect", string.Empty + Effect.GetDescription()) + "\n<i><color=grey>Usable by <b>Reva</b> and <b>Minions</b>.</color></i>";
    }

    public override void RemoteFromPuppet(Puppet Puppet) {
    }

    public override GameObject ItemChestModel() {
        return ItemChestVisualModel;
    }

}
