/*
 * Runs inspector-assigned UnityEvents when the puppet spawned at this spawn point is targeted by a
 * skill. The events are keyed by the skill used.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

public class InteractionReciever : SerializedMonoBehaviour
{
    public Dictionary<ISkill,UnityEvent> OnTargetedBySkill;
    private Puppet Puppet;

    public void Awake()
    {
        // This listener must be hooked up in Awake, before the spawn point raises OnPuppetSpawned.
        GetComponent<PuppetSpawnPoint>().OnPuppetSpawned += PuppetSpawned;
    }

    public void PuppetSpawned(Puppet Puppet)
    {
        if (Puppet)
        {
            this.Puppet = Puppet;
            Puppet.OnTargetedBySkill += TargetedBySkill;
            Puppet.OnDestroyed += Destroyed;
            // Adds a SkillTarget component to the puppet for each configured key that is an
            // InteractWith.
            foreach (ISkill key in OnTargetedBySkill.Keys)
            {
                if (key as InteractWith)
                {
                    Puppet.gameObject.AddComponent<SkillTarget>();
                }
            }
        }
    }

    private void Destroyed(Puppet puppet)
    {
        // The argument is ignored: handlers are removed from the stored puppet. OnDestroy passes
        // null, so this component also detaches when it is destroyed.
        if (Puppet)
        {
            Puppet.OnTargetedBySkill -= TargetedBySkill;
            Puppet.OnDestroyed -= Destroyed;
            Puppet = null;
        }  
    }

    public void OnDestroy()
    {
        Destroyed(null);
    }
    private void TargetedBySkill(SkillPayload payload)
    {
        // Skills without an entry are ignored.
        if (payload.Skill && OnTargetedBySkill.ContainsKey(payload.Skill))
        {
            OnTargetedBySkill[payload.Skill].Invoke();
        }
    }
}
