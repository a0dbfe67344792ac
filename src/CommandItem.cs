/*
 * Item asset that, when attached to a puppet with an AIController, gives that controller the
 * Command behaviour; removing it does nothing, and it has no chest model.
 */
using UnityEngine;
using Rewired;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "SDS/Items/Command Item")]
public class CommandItem : IItem
{
    public IAIBehaviour Command;

    public override void AttachToPuppet(Puppet Puppet)
    {
        AIController controller = Puppet.GetComponent<AIController>();
        if (controller)
        {
            // Sets the target to where the puppet stands now, before the behaviour is added and
            // reevaluated.
            controller.state.TargetPosition = Puppet.transform.position;
            controller.AddBehaviour(Command);
            controller.ReevaluateBehaviour();
        }
    }

    public override string GetDescription()
    {
        return Description;
    }

    public override void RemoteFromPuppet(Puppet Puppet)
    {
        return;
    }

    public override GameObject ItemChestModel()
    {
        return null;
    }
}
