/*
 * Holds the runtime state of one character and coordinates its skills, items, effects and
 * lifecycle. Awake must run before anything else touches State, because it creates every
 * collection there. Start then picks the default attack skill and begins two repeating timers: one
 * ticks active effects every 0.25 s and the other lowers skill cooldowns every 0.10 s. A skill use
 * runs as a timed sequence of Invoke calls that either finishes or is cut short when the health
 * component reports a kill. Changes to skills, items and effects are announced through the
 * instance events, and skill casts, found items and deaths also go to the global event manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(HealthComponent))]
public class Puppet : MonoBehaviour, ICursorHoverable
{
    #region [ State ]
    /// <summary>
    /// PuppetState is a value type held in the State field, so changes must go through State
    /// itself. Assigning to the fields of a local copy leaves the puppet unchanged, although the
    /// copy still shares the same list and dictionary objects.
    /// </summary>
    public struct PuppetState
    {
        public bool IsUsingSkill;
        public SkillPayload UsingSkill;
        public Puppet SkillTarget;
        /// <summary>
        /// HandleSkillCooldowns lowers every stored value by 0.10 on each tick, and nothing in this
        /// class clamps or removes entries.
        /// </summary>
        public Dictionary<int, float> SkillCooldowns;

        public ISkill _defaultAttackSkill;
        public List<ISkill> Skills;

        public Vector3 AimAt;

        public List<EquipmentItem> EquippedItems;
        public Dictionary<int, List<SocketAttachment>> Attachments;
        public List<EquipmentSlot> OccupiedSlots;

        public List<EffectInstance> ActiveEffects;
    }
    #endregion

    #region [ Events ]
    public delegate void PuppetDelegate (Puppet puppet);
    public event PuppetDelegate OnDestroyed;

    public delegate void SkillDelegate (ISkill NewSkill, Puppet puppet);
    public event SkillDelegate OnSkillAdded;
    public event SkillDelegate OnSkillRemoved;
    public event PuppetDelegate OnSkillCooldownChanged;

    public event SkillCastDelegate OnTargetedBySkill;

    public delegate void EffectDelegate (EffectInstance Effect, Puppet Puppet);
    public event EffectDelegate OnEffectAdded;
    public event EffectDelegate OnEffectRemoved;

    public delegate void ItemDelegate (IItem NewItem, Puppet puppet);
    public event ItemDelegate OnItemAdded;
    public event ItemDelegate OnItemRemoved;
    #endregion

    #region [ Puppet Kind ]
    /// <summary>
    /// Picks the element with the largest summed bonus; Music or Magic wins only when it is
    /// strictly greater than both others, so ties fall back to Might. For example, Might 2, Magic
    /// 5, Music 5 gives Might, while Might 1, Magic 3, Music 2 gives Magic.
    /// </summary>
    public Element PuppetKind
    {
        get
        {
            float Might = ElementKindValue(Element.Might);
            float Magic = ElementKindValue(Element.Magic);
            float Music = ElementKindValue(Element.Music);

            if (Music > Might && Music > Magic)
            {
                return Element.Music;
            }

            if (Magic > Might && Magic > Music)
            {
                return Element.Magic;
            }

            return Element.Might;
        }
    }

    /// <summary>
    /// Adds the puppet's own DamageBonus for the element to the ItemValue of each equipped item;
    /// with nothing equipped the result is just the base bonus.
    /// </summary>
    public float ElementKindValue (Element element)
    {
        float DamageBonus = this.DamageBonus.GetOfKind(element);

        foreach (EquipmentItem item in State.EquippedItems)
        {
            DamageBonus += item.ItemValue.GetOfKind(element);
        }

        return DamageBonus;
    }

    public ISkill DefaultAttackSkill { get { return State._defaultAttackSkill; } }
    #endregion

    #region [ Variables ]

    public Faction OwningPlayer;

    public Soul Soul;

    public Collider Collider;
    [HideInInspector] public HealthComponent Health;

    public Transform Origin;
    public Transform ProjectileSpawn;
    public Transform Marionette;

    public Elements DamageBonus; 

    public string Name;

    public EquipmentType AllowedEquipmentType;

    public PuppetState State;
    /// <summary>
    /// Shared by all puppets, and each rate is both the InvokeRepeating interval and the time step
    /// passed or subtracted per tick, which keeps the ticks matched to real time.
    /// </summary>
    static float EffectTickRate = 0.25f;
    static float CooldownTickRate = 0.10f;
    #endregion
    #region [ Methods ]
    public void Awake ()
    {
        Collider = GetComponent<Collider>();

        State.OccupiedSlots = new List<EquipmentSlot>();
        State.ActiveEffects = new List<EffectInstance>();
        State.Skills = new List<ISkill>();
        State.EquippedItems = new List<EquipmentItem>();
        State.Attachments = new Dictionary<int, List<SocketAttachment>>();
        State.SkillCooldowns = new Dictionary<int, float>();

        Health = GetComponent<HealthComponent>();
        // These two subscriptions are undone in OnDestroy.
        Health.OnKilled += PuppetKilled;
        Health.OnResurrected += Health_OnResurrected;

        // Re-picking on every add or remove keeps DefaultAttackSkill in step with State.Skills.
        OnSkillAdded += RescanDefaultAttackSkill;
        OnSkillRemoved += RescanDefaultAttackSkill;
    }

    private void Start ()
    {
        // Runs the rescan once on start, so DefaultAttackSkill reflects State.Skills even if no
        // add or remove event has fired yet.
        RescanDefaultAttackSkill(null, this);

        // The timers look methods up by name, so renaming HandleEffectTicks or
        // HandleSkillCooldowns stops them without a compile error.
        InvokeRepeating("HandleEffectTicks", EffectTickRate, EffectTickRate);
        InvokeRepeating("HandleSkillCooldowns", CooldownTickRate, CooldownTickRate);
    }

    /// <summary>
    /// Keeps the skill with the highest AttackSkillPriority, starting from 0, so only priorities
    /// above 0 can be chosen and the result is null otherwise. On ties the earlier skill in the
    /// sorted list wins, because a later one must be strictly greater; priorities 0, 3, 3, 1 select
    /// the first skill with 3.
    /// </summary>
    private void RescanDefaultAttackSkill (ISkill NewSkill, Puppet puppet)
    {
        int Priority = 0;
        ISkill Skill = null;

        foreach (ISkill item in State.Skills)
        {
            if (Priority >= item.AttackSkillPriority)
            {
                continue;
            }

            Skill = item;
            Priority = item.AttackSkillPriority;
        }

        State._defaultAttackSkill = Skill;
    }

    private void HandleEffectTicks ()
    {
        // A snapshot is iterated so an effect tick can add or remove effects without breaking
        // enumeration of the live list.
        foreach (EffectInstance effect in State.ActiveEffects.ToArray())
        {
            effect.Effect.EffectTick(this, effect, EffectTickRate);
        }
    }

    private void HandleSkillCooldowns ()
    {
        // Keys are copied first because writing through the indexer while enumerating the
        // dictionary's own key collection can invalidate the enumerator.
        List<int> Keys = new List<int>(State.SkillCooldowns.Keys);
        foreach (int key in Keys)
        {
            State.SkillCooldowns[key] = State.SkillCooldowns[key] - CooldownTickRate;
        }

        // Raised on every tick, even when no cooldowns are stored.
        if (OnSkillCooldownChanged != null)
        {
            OnSkillCooldownChanged(this);
        }
    }

    public void OnDestroy ()
    {
        Health.OnKilled -= PuppetKilled;
        Health.OnResurrected -= Health_OnResurrected;

        // Removes the hover popup keyed by this instance's id, the same id OnCursorEnter uses.
        GUIManager.Instance.DestroyPopup(GetInstanceID());

        if (OnDestroyed != null)
        {
            OnDestroyed(this);
        }
    }

    private void Health_OnResurrected (HealthComponent HealthComponent)
    {   
    }

    private void PuppetKilled (float ResultingDamage, DamagePayload Damage, HealthComponent HealthComponent)
    {
        // Cancelling first means a killed puppet's pending SkillTakeEffect and FinishedUsingSkill
        // calls never run.
        DisruptUsingSkill();

        EventManager.Instance.BroadcastPuppetKilled(this, Damage, ResultingDamage);
    }

    /// <summary>
    /// Does nothing for a dead puppet. Otherwise it marks the skill in use and schedules
    /// SkillTakeEffect after EffectDelayTime and FinishedUsingSkill after CastTime. Because
    /// FinishedUsingSkill cancels a pending SkillTakeEffect, an EffectDelayTime longer than
    /// CastTime skips the effect step. Both callbacks read State.UsingSkill when they fire, not the
    /// payload passed here.
    /// </summary>
    public void UseSkill (SkillPayload payload)
    {  
        if (!Health.Alive)
        {  
            return;
        }

        EventManager.Instance.BroadcastSkillCasted(payload);

        State.IsUsingSkill = true;
        State.UsingSkill = payload;

        payload.Skill.StartUseSkill(payload);

        Invoke("SkillTakeEffect", payload.Skill.EffectDelayTime);
        Invoke("FinishedUsingSkill", payload.Skill.CastTime);
    }

    void SkillTakeEffect ()
    {
        State.UsingSkill.Skill.StartSkillEffect(State.UsingSkill);
    }

    void FinishedUsingSkill ()
    {
        CancelInvoke("SkillTakeEffect");
        State.UsingSkill.Skill.FinishedUsingSkill(State.UsingSkill);
        State.IsUsingSkill = false;
    }

    void DisruptUsingSkill ()
    {
        // Only acts while a skill is in progress, so calling it when idle changes nothing.
        if (State.IsUsingSkill)
        {
            CancelInvoke("FinishedUsingSkill");
            CancelInvoke("SkillTakeEffect");
            State.UsingSkill.Skill.SkillDisrupted(State.UsingSkill);
            State.IsUsingSkill = false;
        }
    }

    public void PlayAnimation (string name)
    {
    }

    /// <summary>
    /// Null items are ignored. For equipment, any item already in the same slot is dropped as a
    /// chest first. The item attaches itself through AttachToPuppet, and this method does not write
    /// State.EquippedItems directly.
    /// </summary>
    public void AddItem (IItem item)
    {
        if (item == null)
        {
            return;
        }

        EquipmentItem equipment = item as EquipmentItem;
        if (equipment != null)
        {
            EquipmentItem slotItem = GetItemInSlot(equipment.EquipmentSlot);

            if (slotItem)
            {
                DropItem(slotItem);
            }
        }

        item.AttachToPuppet(this);

        if (OnItemAdded != null)
        {
            OnItemAdded(item, this);
        }

        EventManager.Instance.BroadcastItemFound(item, this);
    }

    /// <summary>
    /// Ignored unless the item is currently listed in EquippedItems; detaching is done by the
    /// item's RemoteFromPuppet call.
    /// </summary>
    public void RemoveItem (EquipmentItem item)
    {
        if (!State.EquippedItems.Contains(item))
        {
            return;
        }

        item.RemoteFromPuppet(this);

        if (OnItemRemoved != null)
        {
            OnItemRemoved(item, this);
        }
    }

    public void DropItem (EquipmentItem item)
    {
        if (!State.EquippedItems.Contains(item))
        {
            return;
        }

        RemoveItem(item);

        PuppetManager.Instance.SpawnItemChest(item, Origin.position, Origin.rotation, true);
    }

    public void DropAllitems ()
    {
        // Iterates a copy so EquippedItems can change while the items are dropped.
        foreach (EquipmentItem item in State.EquippedItems.ToArray())
        {
            DropItem(item);
        }
    }

    /// <summary>
    /// A missing item returns false; otherwise only an exact equipment type match counts.
    /// </summary>
    public bool CanUseItem (EquipmentItem item)
    {
        if (!item)
        {
            return false;
        }

        return item.EquipmentType == AllowedEquipmentType;
    }

    public void RemoveAllItems ()
    {
        foreach (EquipmentItem item in State.EquippedItems.ToArray())
        {
            RemoveItem(item);
        }
    }

    /// <summary>
    /// Returns the first equipped item in that slot, or null when the slot is empty.
    /// </summary>
    public EquipmentItem GetItemInSlot (EquipmentSlot slot)
    {
        foreach (EquipmentItem item in State.EquippedItems)
        {
            if (item.EquipmentSlot == slot)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the Marionette hierarchy again on every call and returns the first socket with that
    /// name, or null. Inactive children are skipped by the default GetComponentsInChildren.
    /// </summary>
    public Socket GetSocket (SocketName SocketName)
    {
        foreach (Socket socket in Marionette.GetComponentsInChildren<Socket>())
        {
            if (SocketName == socket.SocketName)
            {
                return socket;
            }
        }

        return null;
    }

    /// <summary>
    /// Each add or remove re-sorts State.Skills, which sets the tie order the default-attack rescan
    /// depends on. The list is already updated before the skill and the OnSkillAdded listeners are
    /// notified.
    /// </summary>
    public void AddSkill (ISkill skill)
    {
        State.Skills.Add(skill);

        State.Skills.Sort(new SkillAttackPriorityComparer());

        skill.AddedToPuppet(this);

        if (OnSkillAdded != null)
        {
            OnSkillAdded(skill, this);
        }
    }

    public void RemoveSkill (ISkill skill)
    {
        // A skill that is not in the list is not removed, but RemovedFromPuppet and OnSkillRemoved
        // still run.
        State.Skills.Remove(skill);

        State.Skills.Sort(new SkillAttackPriorityComparer());

        skill.RemovedFromPuppet(this);

        if (OnSkillRemoved != null)
        {
            OnSkillRemoved(skill, this);
        }
    }

    public void AddEffect (EffectInstance effect)
    {
        State.ActiveEffects.Add(effect);

        if (OnEffectAdded != null)
        {
            OnEffectAdded(effect, this);
        }
    }

    public void RemoveEffect (EffectInstance effect)
    {
        State.ActiveEffects.Remove(effect);

        if (OnEffectRemoved != null)
        {
            OnEffectRemoved(effect, this);
        }
    }

    public void TargetedBySkill (SkillPayload skill)
    {
        if (OnTargetedBySkill != null)
        {
            OnTargetedBySkill(skill);
        }
    }

    public void BroadcastCooldownChanged ()
    {
        if (OnSkillCooldownChanged != null)
        {
            OnSkillCooldownChanged(this);
        }
    }

    /// <summary>
    /// Each call with a non-null item adds another DropItemOnDeath component; null adds none.
    /// </summary>
    public void SetDropOnDeath (IItem item)
    {
        if (item != null)
        {
            DropItemOnDeath DropComponent = gameObject.AddComponent<DropItemOnDeath>();
            DropComponent.DropItem = item;
        }
    }

    #endregion

    public bool IsBusy
    {
        get
        {
            return State.IsUsingSkill;
        }
    }

    public GameObject gameObject
    {
        get
        {
            return base.gameObject;
        }
    }

    /// <summary>
    /// Spawns a popup keyed by this instance's id and adds actions by condition: Resurrect for a
    /// dead puppet with CorpseData, Talk to for one with SkillTarget, and Telekinesis when a
    /// Pickupable under Marionette allows pickup. Command minions is added for a living puppet
    /// whose faction the player's faction treats as an enemy.
    /// </summary>
    public void OnCursorEnter ()
    {
        PuppetPopup Popup = GUIManager.Instance.SpawnPuppetPopup(GetInstanceID());
        Popup.SetPuppet(this);

        PopupAction Actions = Popup.GetComponent<PopupAction>();
        Pickupable Pickupable = Marionette.GetComponentInChildren<Pickupable>();

        if (GetComponent<CorpseData>() && !Health.Alive)
        {
            Actions.AddPupupAction("Cast Spell Slot 4", "Resurrect");
        }

        if (GetComponent<SkillTarget>())
        {
            Actions.AddPupupAction("Cast Spell Slot 1", "Talk to");
        }

        if (Pickupable && Pickupable.CanPickUp)
        {
            Actions.AddPupupAction("Telekinesis Spell", "Telekinesis");
        }
   
        if (Health.Alive && EventManager.Instance.PlayerFaction.IsEnemy(OwningPlayer))
        {
            Actions.AddPupupAction("Command minions", "Command minions");
        }
    }

    public void OnCursorExit ()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }

    /// <summary>
    /// Matches by reference to the effect definition, not by effect instance.
    /// </summary>
    public bool HasEffect (IPuppetEffect Effect)
    {
        foreach (EffectInstance effect in State.ActiveEffects)
        {
            if (effect.Effect == Effect)
            {
                return true;
            }
        }

        return false;
    }
}
