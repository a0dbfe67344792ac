/*
 * Hover handler that shows a popup with this object's name and description. It adds a Telekinesis
 * action when a Pickupable here can be picked up, and it removes the popup, keyed by instance ID,
 * on exit or destroy.
 */
using UnityEngine;

public class TextOnHover : MonoBehaviour, ICursorHoverable
{
    public string PickupName;
    [Multiline]
    public string PickupDescription;

    Pickupable Pickup;

    public new GameObject gameObject => base.gameObject;

    public void Start(){
        Pickup = GetComponent<Pickupable>();
    }

    public void OnDestroy(){
        // Skips cleanup when no GUI manager instance exists.
        if (GUIManager.Instance)
        {
            GUIManager.Instance.DestroyPopup(GetInstanceID());
        }
    }

    public void OnCursorEnter()
    {
        GenericPopup popup = GUIManager.Instance.SpawnPopup(GetInstanceID());
        popup.SetDescription(PickupName, PickupDescription);

        PopupAction action = popup.GetComponent<PopupAction>();
        if (Pickup && Pickup.CanPickUp){
            action.AddPupupAction("Telekinesis Spell", "Telekinesis");
        }
    }

    public void OnCursorExit()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }
}
