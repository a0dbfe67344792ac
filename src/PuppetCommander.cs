/*
 * Keeps the minions a player has gathered and issues orders to them. AddPuppet and RemovePuppet
 * keep SelectedControllers sorted by PuppetTypeComparator, add or remove CommandBehaviour, and
 * track each minion's death so killed minions leave the list. Each Command method first clears
 * other order behaviours, then sets targets on the controller state, adds the order behaviour and
 * asks for re-evaluation. Update keeps following minions placed behind the commander. Start must
 * run before any other call because it creates the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PuppetCommander : MonoBehaviour
{
    public Faction ControllingFaction;

    public IAIBehaviour CommandBehaviour;
    public IAIBehaviour MoveCommand;
    public IAIBehaviour AttackMoveCommand;
    public IAIBehaviour GrabItemCommand;
    public IAIBehaviour AttackPuppetCommand;

    /// <summary>
    /// Kept sorted; SelectedPuppet is an index into this list.
    /// </summary>
    public List<AIController> SelectedControllers;
    public int SelectedPuppet;
    IComparer<AIController> comparator;

    public event Puppet.PuppetDelegate OnPuppetSelected;
    public event Puppet.PuppetDelegate OnPuppetDeselected;
    public event EventManager.PuppetsDelegate OnPuppetsDeselected;
    public event EventManager.PuppetsDelegate OnPuppetsSelected;

    /// <summary>
    /// Builds a fresh list of puppets for event handlers on each call.
    /// </summary>
    List<Puppet> SelectedPuppets()
    {
        var list = new List<Puppet>();
        foreach(var contr in SelectedControllers)
        {
            list.Add(contr.Puppet);
        }
        return list;
    }

    /// <summary>
    /// Null when nothing is gathered.
    /// </summary>
    public AIController SelectedController
    {
        get
        {
            if (SelectedControllers.Count > 0)
            {
                return SelectedControllers[SelectedPuppet];
            }
            return null;
        }
    }

    /// <summary>
    /// Fires the deselected event with the old list, subscribes to death, strips pending orders,
    /// adds the follow behaviour, re-sorts, then fires the selected event and a single-puppet
    /// event. Sorting can move entries, so the same index may now point at a different minion.
    /// </summary>
    public void AddPuppet(AIController controller)
    {
        if (controller != null && !SelectedControllers.Contains(controller))
        {
            if (OnPuppetsDeselected != null)
            {
                OnPuppetsDeselected(SelectedPuppets());
            }
            controller.Puppet.Health.OnKilled += PuppetKilled;

            SelectedControllers.Add(controller);

            RemoveOtherCommands(controller);

            controller.AddBehaviour(CommandBehaviour);
            ReorderPuppets();

            if (OnPuppetsSelected != null)
            {
                OnPuppetsSelected(SelectedPuppets());
            }
            UpdateSelectedPuppet();
        }
    }

    /// <summary>
    /// Finds the controller on the GameObject that owns the killed HealthComponent and removes it.
    /// </summary>
    void PuppetKilled(float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent)
    {
        RemovePuppet(HealthComponent.GetComponent<AIController>());
    }

    void ReorderPuppets()
    {
        SelectedControllers.Sort(comparator);
        // Keeps the index inside the list after a change; with three minions at index 2, removing
        // one gives 1. On an empty list it yields -1, which SelectedController never reads because
        // it checks Count first.
        SelectedPuppet = Mathf.Clamp(SelectedPuppet, 0, SelectedControllers.Count - 1);
    }

    /// <summary>
    /// Announces the current minion, or a null deselection when the list is empty.
    /// </summary>
    void UpdateSelectedPuppet()
    {
        var SelectedController = this.SelectedController;
        if (SelectedController)
        {
            OnPuppetSelected(SelectedController.Puppet);
        } else
        {
            OnPuppetDeselected?.Invoke(null);
        }
    }

    /// <summary>
    /// Mirrors AddPuppet, and also announces deselection first when the removed minion was the
    /// current one.
    /// </summary>
    public void RemovePuppet(AIController controller)
    {
        if (SelectedControllers.Contains(controller))
        {
            if (controller == SelectedController)
            {
                OnPuppetDeselected(controller.Puppet);
            }
            if (OnPuppetsDeselected != null)
            {
                OnPuppetsDeselected(SelectedPuppets());
            }

            SelectedControllers.Remove(controller);
            controller.Puppet.Health.OnKilled -= PuppetKilled;

            controller.RemoveBehaviour(CommandBehaviour);
            ReorderPuppets();
            if (OnPuppetsSelected != null)
            {
                OnPuppetsSelected(SelectedPuppets());
            }
            UpdateSelectedPuppet();
        }
    }

    /// <summary>
    /// Does nothing for a null controller; the target is set before the behaviour is added so
    /// re-evaluation sees it.
    /// </summary>
    public void CommandMoveTo(Vector3 position, AIController selected)
    {
        if (selected)
        {
            RemoveOtherCommands(selected);

            selected.state.TargetPosition = position;

            selected.AddBehaviour(MoveCommand);
            selected.ReevaluateBehaviour();

            EventManager.Instance.BroadcastPuppetCommanded(selected.Puppet);
        }
    }

    public void CommandAttackMoveTo (Vector3 position, AIController selected)
    {
        if (selected)
        {
            RemoveOtherCommands(selected);

            selected.state.TargetPosition = position;

            selected.AddBehaviour(AttackMoveCommand);
            selected.ReevaluateBehaviour();
            
            selected.state.TargetPosition = position;

            EventManager.Instance.BroadcastPuppetCommanded(selected.Puppet);
        }
    }

    public void CommandPickupItem (ItemChest item, AIController selected)
    {
        if (selected)
        {
            RemoveOtherCommands(selected);

            //Dropping existing equipment first
            var equip = item.ContainingItem as EquipmentItem;
            if (equip)
            {
                EquipmentItem currentEquip = selected.Puppet.GetItemInSlot(equip.EquipmentSlot);
                if (currentEquip)
                {
                    selected.Puppet.DropItem(currentEquip);
                }
            }

            selected.AddBehaviour(GrabItemCommand);
            selected.state.TargetItemChest = item;
            selected.ReevaluateBehaviour();
            selected.state.TargetItemChest = item;

            EventManager.Instance.BroadcastPuppetCommanded(selected.Puppet);
        }
    }

    public void CommandAttack (Puppet puppet, AIController selected)
    {
        if (selected)
        {
            RemoveOtherCommands(selected);

            selected.AddBehaviour(AttackPuppetCommand);
            selected.state.TargetCharacter = puppet;
            selected.ReevaluateBehaviour();
            selected.state.TargetCharacter = puppet;
            EventManager.Instance.BroadcastPuppetCommanded(selected.Puppet);
        }
    }

    /// <summary>
    /// Minions already on MoveCommand only get a new target, without being re-ordered or
    /// re-evaluated; all others get a full move order.
    /// </summary>
    public void CommandAllMinionsMove(Vector3 position)
    {
        foreach (var controller in SelectedControllers)
        {
            if (controller.CurrentBehaviour == MoveCommand)
            {
                controller.state.TargetPosition = position;
            }
            else
            {
                CommandMoveTo(position, controller);
            }
        }
    }

    /// <summary>
    /// Clears the move, attack-move, fetch and attack orders before a new order is added.
    /// </summary>
    void RemoveOtherCommands(AIController controller)
    {
        controller.RemoveBehaviour(MoveCommand);
        controller.RemoveBehaviour(AttackMoveCommand);
        controller.RemoveBehaviour(GrabItemCommand);
        controller.RemoveBehaviour(AttackPuppetCommand);
    }

    void Start()
    {
        comparator = new PuppetTypeComparator();
        SelectedControllers = new List<AIController>();
        ControllingFaction = GetComponent<Puppet>().OwningPlayer;
    }

    /// <summary>
    /// Only minions that are just following get a target: the current one one unit behind the
    /// commander, the rest three units. A commander at the origin facing +z gives (0,0,-1) and
    /// (0,0,-3).
    /// </summary>
    void Update()
    {
        foreach (var controller in SelectedControllers)
        {
            if (controller.CurrentBehaviour == CommandBehaviour)
            {
                if (SelectedController == controller)
                {
                    controller.state.TargetPosition = transform.position - transform.forward * 1f;
                } else
                {
                    controller.state.TargetPosition = transform.position - transform.forward * 3f;
                }
            }
        }
    }

    public void NextPuppet()
    {
        if (SelectedControllers.Count > 0)
        {
            // Wraps around, so with three minions index 2 goes to 0.
            SelectedPuppet = (SelectedPuppet + 1) % SelectedControllers.Count;
        }
        UpdateSelectedPuppet();
    }

    public void PreviousPuppet()
    {
        // Wraps from 0 to the last index; on an empty list this leaves -1, and SelectedController
        // then returns null.
        SelectedPuppet = (SelectedPuppet - 1);
        if (SelectedPuppet < 0)
        {
            SelectedPuppet = SelectedControllers.Count - 1;
        }
        UpdateSelectedPuppet();
    }
}
