/*
 * Reads one player's input each frame through Rewired and turns it into actions of the attached
 * Puppet: camera-relative movement, telekinetic grabbing or summoning, skill casting, minion
 * commands and picking up nearby items. Start creates the cursor, connects the puppet to the
 * scene's health orb and skill bar, relays the commander's selection events to EventManager, and
 * builds the first skill slot table. Update then runs the input steps in a fixed order, but only
 * while the puppet is alive, time is unpaused and the GameManager accepts input. The slot table is
 * rebuilt whenever the puppet gains or loses a skill and is passed to listeners through
 * OnSkillsChanged.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

using static PuppetCommander;

[RequireComponent(typeof(Puppet))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Listeners receive the whole MaxSkills-long slot array after every rebuild, with null in
    /// unused slots.
    /// </summary>
    public delegate void SkillsChangedDelegate(ISkill[] skills);
    public event SkillsChangedDelegate OnSkillsChanged;

    /// <summary>
    /// Rewired player index that Start uses to look up InputPlayer.
    /// </summary>
    public int PlayerID;
    Player InputPlayer;

    Puppet Puppet;
    ISkill[] Skills;

    /// <summary>
    /// Number of skill slots and the exclusive upper bound for AttackSkillPriority, so priorities 0
    /// to 4 map straight to slots 1 to 5 on the input side.
    /// </summary>
    const int MaxSkills = 5;

    PlayerSummoner Summoner;

    public PlayerCursor CursorPrefab;
    [HideInInspector]
    public PlayerCursor CursorInstance;
    /// <summary>
    /// The cursor's grabber; a non-null PickedUpObject means something is being carried, which
    /// GrabObject and ActivateItems both test.
    /// </summary>
    PhysicsGrabber CursorGrabber;

    PuppetCommander PuppetCommander;
    
    /// <summary>
    /// Radius of the overlap sphere around the player that ActivateItems searches for chests.
    /// </summary>
    public float ActivationDistance;
    public LayerMask ActivationLayers;

    CameraTarget CameraTarget;

    /// <summary>
    /// Receives MoveDirection and AimPoint each frame; movement is zeroed whenever input is not
    /// processed so the puppet does not keep walking.
    /// </summary>
    public PlayerMarionette Marionette;

    /// <summary>
    /// Fired by the slot 1 or telekinesis button against the puppet closest to the cursor, before
    /// any slot skill is tried.
    /// </summary>
    public ISkill UseSkill;

    /// <summary>
    /// Spawned at the ground point for an attack-move order; ItemClickEffect is spawned at the
    /// chest for a fetch order.
    /// </summary>
    public IEffect ClickEffect;
    public IEffect ItemClickEffect;

    void Start()
    {
        // PlayerSummoner.Start reads CursorInstance, so this Start must have run before it.
        CursorInstance = Instantiate(CursorPrefab);
        CursorGrabber = CursorInstance.GetComponent<PhysicsGrabber>();
        Summoner = GetComponent<PlayerSummoner>();
        Puppet = GetComponent<Puppet>();

        // Attaches the scene's health orb and skill bar UI to this puppet.
        FindObjectOfType<HealthOrb>().AttachToPuppet(Puppet);
        FindObjectOfType<SkillContainer>().AttachToPuppet(Puppet, this);

        PuppetCommander = GetComponent<PuppetCommander>();
        InputPlayer = ReInput.players.GetPlayer(PlayerID);
        // Relays the commander's selection changes to EventManager so its listeners see them.
        PuppetCommander.OnPuppetsDeselected += EventManager.Instance.BroadcastPuppetsDeselected;
        PuppetCommander.OnPuppetsSelected += EventManager.Instance.BroadcastPuppetsSelected;
        PuppetCommander.OnPuppetSelected += EventManager.Instance.BroadcastPuppetSelected;
        PuppetCommander.OnPuppetDeselected += EventManager.Instance.BroadcastPuppetDeselected;

        CameraTarget = GetComponent<CameraTarget>();

        Puppet.OnSkillAdded += SkillsChanged;
        Puppet.OnSkillRemoved += SkillsChanged;

        // Builds the initial slot table from skills the puppet already has.
        SkillsChanged(null, Puppet);
    }

    /// <summary>
    /// Recomputes the whole table from puppet.State.Skills rather than patching in the added or
    /// removed skill. Each skill visible in the UI goes to index AttackSkillPriority, so a priority
    /// of 2 lands in slot index 2, fired by "Cast Spell Slot 3". Priorities of 5 or more are logged
    /// and left out, and when two skills share a priority the later one in the list overwrites the
    /// earlier.
    /// </summary>
    void SkillsChanged(ISkill NewSkill, Puppet puppet)
    {
        Skills = new ISkill[MaxSkills];
        foreach (var skill in puppet.State.Skills)
        {
            if (skill.VisibleInUI)
            {
                if (skill.AttackSkillPriority < MaxSkills)
                {
                    Skills[skill.AttackSkillPriority] = skill;
                } else
                {
                    Debug.LogWarning(skill.name + " has wrong Attack skill priority " + skill.AttackSkillPriority + ". Should be less than " + MaxSkills);
                }
            }
        }
        if (OnSkillsChanged != null)
        {
            OnSkillsChanged(Skills);
        }
    }

    /// <summary>
    /// The cursor was instantiated as a separate object, so it has to be destroyed explicitly.
    /// </summary>
    public void OnDestroy()
    {
        if (CursorInstance)
        {
            Destroy(CursorInstance.gameObject);
            CursorInstance = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A dead puppet processes no input at all.
        if (!Puppet.Health.Alive)
        {
            return;
        }
        // ActivateItems runs after GrabObject so it sees the grabber state left by this frame's
        // telekinesis input.
        if (!TimeManager.Instance.IsPaused && GameManager.Instance.AcceptPlayerInput)
        {
            MovePuppet();
            GrabObject();
            CastSpells();
            CommandPuppets();
            ActivateItems();
        } else
        {
            // Stops walking while paused or while input is disabled; the aim point is left as it
            // was.
            Marionette.MoveDirection = Vector3.zero;
        }

    }

    void MovePuppet()
    {
        // A busy puppet cannot walk but still aims at the cursor below.
        if (Puppet.IsBusy)
        {
            Marionette.MoveDirection = Vector3.zero;
        }
        else
        {
            float horizontal = InputPlayer.GetAxis("Move Horizontal");
            float vertical = InputPlayer.GetAxis("Move Vertical");
            Transform cam = CameraTarget.VirtualCamera.transform;
            // Only the camera's yaw is used, so pitch does not tilt movement; with a yaw of 90°
            // and vertical input 1 the direction becomes (1, 0, 0).
            var cameraAngle = Quaternion.Euler(0, cam.eulerAngles.y, 0);
            Marionette.MoveDirection = cameraAngle * new Vector3(horizontal, 0, vertical);
        }
        Marionette.AimPoint = CursorInstance.transform.position;
    }

    /// <summary>
    /// Picks up at most one chest per frame. Healing is taken only when damaged. Equipment is taken
    /// only from the chest currently held by telekinesis, and only if it is usable and not already
    /// equipped. Every collider on ActivationLayers is expected to resolve to an ItemChest.
    /// Healing is taken only from a chest whose CanAutoLoot is set, not from display chests.
    /// </summary>
    void ActivateItems()
    {
        // Colliders are checked in the order OverlapSphere returns them, and for each chest
        // healing is considered before equipment.
        var colliders = Physics.OverlapSphere(transform.position, ActivationDistance, ActivationLayers);
        foreach (var collider in colliders)
        {
            var chest = ItemChest.ToItemChest(collider.gameObject);
            if (Puppet.Health.IsDamaged && chest.CanAutoLoot)
            {
                HealingItem healItem = chest.ContainingItem as HealingItem;
                if (healItem)
                {
                    chest.PickupItem(Puppet);
                    return;
                }
            }
            EquipmentItem equipItem = chest.ContainingItem as EquipmentItem;
            // Equipment is taken only when the chest is the object currently carried by the
            // cursor, so dragging a chest to within ActivationDistance equips its item.
            if (equipItem && Puppet.CanUseItem(equipItem) && CursorGrabber.PickedUpObject && chest.gameObject == CursorGrabber.PickedUpObject.gameObject &&
                !Puppet.State.EquippedItems.Contains(equipItem))
            {
                chest.PickupItem(Puppet);
                return;
            }
        }
    }

    /// <summary>
    /// When the puppet is not busy, a press of slot 1 or telekinesis first tries UseSkill; if it is
    /// cast, no slot skill runs this frame, otherwise the slot 1 press can still cast slot index 0
    /// below.
    /// </summary>
    public void CastSpells()
    {
        if (!Puppet.IsBusy)
        {
            var closest = CursorInstance.ClosestPuppet(null, null, true);
            var payload = new SkillPayload(Puppet, closest, UseSkill);

            if (InputPlayer.GetButtonDown("Cast Spell Slot 1") || InputPlayer.GetButtonDown("Telekinesis Spell"))
            {
                if (UseSkill.CanCastSkill(Puppet) && UseSkill.IsValidTarget(payload))
                {
                    Puppet.UseSkill(payload);
                    return;
                }
            }

            //skills that hover
            var pos = CursorInstance.GroundHitPosition;
            // Places the impact point one unit above the ground hit, so a hit at y = 0 gives y =
            // 1.
            pos.y = CursorInstance.GroundHitPosition.y + 1;
            // Candidate targets in priority order; CastSpell picks the first one the skill
            // accepts.
            var targets = new Puppet[]
            {
                CursorInstance.ClosestPuppet(null, Puppet.OwningPlayer.Enemies, true),
                CursorInstance.ClosestPuppet(null, Puppet.OwningPlayer.Enemies, false),
                CursorInstance.ClosestPuppet(null, Puppet.OwningPlayer.Friends, true),
            };

            CastSpell(0, "Cast Spell Slot 1", targets, pos);
            CastSpell(1, "Cast Spell Slot 2", targets, pos);
            CastSpell(2, "Cast Spell Slot 3", targets, pos);
            CastSpell(3, "Cast Spell Slot 4", targets, pos);
            CastSpell(4, "Cast Spell Slot 5", targets, pos);
        }

    }

    /// <summary>
    /// Acts only on the frame the key is pressed. The slot skill is cast at the first candidate in
    /// Targets that it accepts, with ImpactPos as the target position. If it accepts none of them,
    /// nothing is cast, even though a position is available.
    /// </summary>
    void CastSpell (int skillNumber, string keyName, Puppet[] Targets, Vector3 ImpactPos)
    {
        if (InputPlayer.GetButtonDown(keyName))
        {
            if (skillNumber >= Skills.Length)
            {
                return;
            }
            var skill = Skills[skillNumber];
            // An empty slot holds null and is skipped.
            if (!skill)
            {
                return;
            }

            Puppet target = null;
            bool found = false;
        
            SkillPayload payload = new SkillPayload
            {
                Caster = Puppet,
                Skill = skill,
                Target = null,
                TargetPosition = ImpactPos
            };
            foreach (var testTarget in Targets)
            {
                payload.Target = testTarget;
                if (skill.IsValidTarget(payload))
                {
                    found = true;
                    target = testTarget;
                    break;
                }
            }

            if (found)
            {
                payload.Target = target;
                // Castability is checked only after a valid target has been found.
                if (skill.CanCastSkill(Puppet))
                {
                    Puppet.UseSkill(payload);
                }
            }
        }
    }

    /// <summary>
    /// Handles gathering, cycling and ordering minions. The short-press check comes first, so once
    /// it reports true every selected minion is moved to the cursor and the press branch is
    /// skipped. On the press frame the press branch instead gives only the selected minion a fetch
    /// or attack-move order.
    /// </summary>
    public void CommandPuppets()
    {
        if (InputPlayer.GetButtonDown("Gather minions"))
        {
            // AddPuppet ignores null, so the button does nothing when no free minion exists.
            PuppetCommander.AddPuppet(ClosestMinion(PuppetCommander.SelectedControllers));
        }

        if (InputPlayer.GetButtonDown("Choose minion"))
        {
            PuppetCommander.NextPuppet();
        } else if (InputPlayer.GetNegativeButtonDown("Choose minion"))
        {
            PuppetCommander.PreviousPuppet();
        }

        if (InputPlayer.GetButtonShortPress("Command minions"))
        {
            PuppetCommander.CommandAllMinionsMove(CursorInstance.transform.position);
            CursorInstance.HoverVisible(true);

        } else if (InputPlayer.GetButtonDown("Command minions"))
        {
            CursorInstance.HoverVisible(false);
            ICursorHoverable hoverable = CursorInstance.SelectedHoverable();

            if (hoverable != null) {
                // A hovered chest becomes a fetch order for the selected minion.
                var chest = ItemChest.ToItemChest(hoverable.gameObject);
                if (chest)
                {
                    PuppetCommander.CommandPickupItem(chest, PuppetCommander.SelectedController);
                    Instantiate(ItemClickEffect, chest.transform.position, Quaternion.identity);
                    return;
                }
            }

            {
                // Reached when nothing is hovered or the hovered object is not a chest.
                PuppetCommander.CommandAttackMoveTo(CursorInstance.transform.position, PuppetCommander.SelectedController);
                Instantiate(ClickEffect, CursorInstance.GroundHitPosition, Quaternion.identity);
            }
        } else
        {
            // The hover display is hidden whenever the command button is neither held nor just
            // pressed.
            CursorInstance.HoverVisible(false);
        }
    }

    /// <summary>
    /// Scans every AIController in the scene for ones owned by this player's faction and not in
    /// Ignore, and returns the one nearest the cursor rather than the player. It returns null when
    /// there are none, and a minion 99999 units or more from the cursor is never chosen.
    /// </summary>
    AIController ClosestMinion(List<AIController> Ignore)
    {
        var dist = 99999f;
        AIController minion = null;
        var minions = GameObject.FindObjectsOfType<AIController>();
        foreach (var testMinion in minions)
        {
            if (testMinion.Puppet.OwningPlayer == Puppet.OwningPlayer && !Ignore.Contains(testMinion))
            {
                var testDist = HelperFunctions.DistanceBetween(testMinion.Puppet, CursorInstance.gameObject);
                if (testDist < dist)
                {
                    minion = testMinion;
                    dist = testDist;
                }
            }
        }
        return minion;
    }

    /// <summary>
    /// Hold to carry: the object is picked up on press and dropped on release. With nothing pickable
    /// under the cursor, the press starts summoning and the release stops it.
    /// </summary>
    public void GrabObject()
    {
        // While carrying, the release only drops the object and a new press is ignored; summoning
        // can only start or stop when nothing is carried.
        if (CursorGrabber.PickedUpObject != null)
        {
            if (InputPlayer.GetButtonUp("Telekinesis Spell"))
            {
                CursorGrabber.Drop();
            }
        }
        else if (InputPlayer.GetButtonDown("Telekinesis Spell"))
        {
            var pickable = CursorInstance.SelectedPickupable();
            if (pickable && pickable.CanPickUp)
            {
                CursorGrabber.PickUp(pickable);
            }
            else
            {
                Summoner.StartSummoning();
            }
        }
        else if (InputPlayer.GetButtonUp("Telekinesis Spell") && Summoner.IsSummoning)
        {
            Summoner.StopSummoning();
        }
    }
}
