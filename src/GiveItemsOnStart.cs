/*
 * Coroutine Start waits until the end of the first frame, then adds each configured equipment item
 * to the puppet on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Puppet))]
public class GiveItemsOnStart : MonoBehaviour
{
    [Required, AssetsOnly]
    public EquipmentItem[] ItemsToGive;

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        Puppet Puppet = GetComponent<Puppet>();
        
        foreach (var item in ItemsToGive)
        {
            Puppet.AddItem(item);
        }
    }
}
