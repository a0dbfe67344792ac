/*
 * Central hub for game-wide notifications: components raise an event by calling one of the
 * Broadcast methods on the shared Instance, and listeners subscribe to the matching public event.
 * Each Broadcast method checks for subscribers first, so raising an event nobody listens to does
 * nothing. Instance is assigned only in Awake, so callers must not reach it earlier.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class EventManager : MonoBehaviour {
	/// <summary>
	/// Holds whichever EventManager ran Awake last, and is null before any has.
	/// </summary>
	public static EventManager Instance;
	public Faction PlayerFaction;

	//Events
	public event PickUpItemDelegate OnItemFound;
	public event SkillDeletage OnSkillCast;
	public event PuppetDeletage OnPuppetSelected;
	public event PuppetDeletage OnPuppetDeselected;
	public event PuppetsDelegate OnPuppetsSelected;
	public event PuppetsDelegate OnPuppetsDeseleced;
	public event PuppetDeletage OnPuppetCommanded;
	public event BoolDelegate OnInterfaceVisibilityChanged;
	public event PuppetKilledDelegate OnPuppetKilled;
	public event MapEvent OnMapEvent;

	void Awake(){
        Instance = this;
    }

	/// <summary>
	/// Handlers run synchronously in the order they subscribed; an exception in one stops the rest
	/// and propagates back to the caller of the Broadcast method.
	/// </summary>
	public void BroadcastPuppetSelected(Puppet puppet){
        if(OnPuppetSelected != null)
            OnPuppetSelected(puppet);
    }

	public void BroadcastPuppetCommanded(Puppet puppet){
		if(OnPuppetCommanded != null)
			OnPuppetCommanded(puppet);
	}

	public void BroadcastPuppetsSelected(List<Puppet> puppets){
		if(OnPuppetsSelected != null)
			OnPuppetsSelected(puppets);
	}

	public void BroadcastPuppetsDeselected(List<Puppet> puppets){
		if(OnPuppetsDeseleced != null)
			OnPuppetsDeseleced(puppets);
	}

	public void BroadcastPuppetDeselected(Puppet puppet){
        if (OnPuppetDeselected != null)
            OnPuppetDeselected(puppet);
    }

    public void BroadcastSkillCasted(SkillPayload skill){
        if (OnSkillCast != null)
            OnSkillCast(skill);
    }

    public void BroadcastInterfaceVisibilityChange(bool visible){
        if (OnInterfaceVisibilityChanged != null)
            OnInterfaceVisibilityChanged(visible);
    }

    public void BroadcastItemFound(IItem item, Puppet Puppet){
        if(OnItemFound != null)
            OnItemFound(item, Puppet);
    }

    /// <summary>
    /// resultingDamage is passed through unchanged as a separate value from the DamagePayload.
    /// </summary>
    public void BroadcastPuppetKilled(Puppet puppet, DamagePayload damage, float resultingDamage){
		if(OnPuppetKilled != null)
			OnPuppetKilled(puppet, damage, resultingDamage);
	}

	public void BroadcastMapEvent(MapEvents e){
		if(OnMapEvent != null)
			OnMapEvent(e);
	}

	/// <summary>
	/// PuppetDeletage serves three events: selection, deselection and command of a single puppet.
	/// </summary>
	public delegate void PuppetDeletage(Puppet puppet);
	public delegate void PuppetsDelegate(List<Puppet> puppets);
	public delegate void SkillDeletage(SkillPayload skill);
	public delegate void PickUpItemDelegate(IItem item, Puppet Puppet);
	public delegate void BoolDelegate(bool b);
	public delegate void PuppetKilledDelegate(Puppet puppet, DamagePayload damage, float resultingDamage);
	public delegate void MapEvent(MapEvents e);
}
