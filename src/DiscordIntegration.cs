/*
 * Reports the local player's notable moments to DiscordController. After half a second it sets the
 * state to the current scenario's name. It subscribes to EventManager to post kills and rare finds
 * as details and unsubscribes in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiscordIntegration : MonoBehaviour
{
    public Faction PlayerFaction;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        EventManager.Instance.OnItemFound += ItemFound;
        EventManager.Instance.OnPuppetKilled += PuppetKilled;

        // WaitForSeconds counts scaled game time, unlike the realtime waits used by the cutscene
        // code.
        yield return new WaitForSeconds(0.5f);
        DiscordController.Instance.UpdateState(MapData.Instance.Scenario.ScenarioName);
    }

    private void PuppetKilled(Puppet puppet, DamagePayload damage, float resultingDamage)
    {

        var killer = damage.Source as Puppet;
        // Reports only kills made directly by a PlayerFaction puppet on a puppet whose Soul has
        // RandomName set.
        if(killer && killer.OwningPlayer == PlayerFaction && puppet.Soul.RandomName)
        {
            DiscordController.Instance.UpdateDetails($"Killed {puppet.Name}");
        }
    }

    public void OnDestroy()
    {
        EventManager.Instance.OnItemFound -= ItemFound;
        EventManager.Instance.OnPuppetKilled -= PuppetKilled;
    }

    private void ItemFound(IItem item, Puppet Puppet)
    {
        if(Puppet.OwningPlayer == PlayerFaction)
        {
            // Only Rare, Epic and Legendary finds are posted.
            if(item.Rarity == ItemRarity.Rare || item.Rarity == ItemRarity.Legendary || item.Rarity == ItemRarity.Epic)
            {
                DiscordController.Instance.UpdateDetails($"Found {item.Name}");
            }
        }
    }
}
