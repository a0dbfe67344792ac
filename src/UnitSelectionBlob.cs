/*
 * Selection marker under a puppet. Group selection events show or hide it, and primary selection
 * events tint it green for its own puppet and white otherwise. It subscribes in Start and
 * unsubscribes in OnDestroy, and Update keeps it flat.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitSelectionBlob : MonoBehaviour
{
    private Puppet Puppet;
    private SpriteRenderer Sprite;

    // Start is called before the first frame update
    void Start()
    {
        Sprite = GetComponent<SpriteRenderer>();
        Puppet = GetComponentInParent<Puppet>();
        EventManager.Instance.OnPuppetsSelected += EventManager_Instance_OnPuppetsSelected;
        EventManager.Instance.OnPuppetsDeseleced += EventManager_Instance_OnPuppetsDeseleced;

        EventManager.Instance.OnPuppetSelected += PrimarySelected;
        EventManager.Instance.OnPuppetDeselected += PrimaryDeselected;

        // Deactivating the object stops Update, but Start has already subscribed, so later events
        // can reactivate it.
        gameObject.SetActive(false);
    }

    public void OnDestroy()
    {
        EventManager.Instance.OnPuppetsSelected -= EventManager_Instance_OnPuppetsSelected;
        EventManager.Instance.OnPuppetsDeseleced -= EventManager_Instance_OnPuppetsDeseleced;
        EventManager.Instance.OnPuppetSelected -= PrimarySelected;
        EventManager.Instance.OnPuppetDeselected -= PrimaryDeselected;
    }

    private void PrimaryDeselected(Puppet puppet)
    {
        // The null check keeps a blob with no parent puppet from matching a null argument.
        if (puppet == Puppet && Puppet != null){
            Sprite.color = Color.white;
        }
    }

    private void PrimarySelected(Puppet puppet)
    {
        if (puppet == Puppet && Puppet != null){
            Sprite.color = Color.green;
        } else {
            Sprite.color = Color.white;
        }
    }

    private void EventManager_Instance_OnPuppetsDeseleced(List<Puppet> puppets)
    {
        if (puppets.Contains(Puppet)){
            Deselected();
        }
    }

    private void EventManager_Instance_OnPuppetsSelected(List<Puppet> puppets)
    {
        if (puppets.Contains(Puppet)){
            Selected();
        }
    }

    public void Selected()
    {
        gameObject.SetActive(true);
    }

    public void Deselected()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    public void Update()
    {
        // The fixed rotation makes the sprite lie flat, whatever the parent's rotation is.
        transform.rotation = Quaternion.Euler(90, 0, 0);
    }
}
