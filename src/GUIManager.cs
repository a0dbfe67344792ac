/*
 * Keeps at most one popup alive, tagged with an integer owner that callers set to their instance
 * ID. Each Spawn method destroys the current popup, creates its prefab at the mouse position under
 * GUIRoot, and records the new popup and its owner. DestroyPopup removes the popup only for the
 * matching owner or for owner 0. Awake publishes this component as Instance.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    public GenericPopup PopupPrefab;
    public IconPopup IconPopupPrefab;
    public PuppetPopup PuppetPopupPrefab;
    public static GUIManager Instance;
    private IPopup Popup;
    [HideInInspector]
    private int PopupOwner;

    [Header("References")]
    public Transform GUIRoot;
    public Canvas[] GUICanvases;

    private void Awake()
    {
        Instance = this;    
    }

    public void SetUserInterfaceVisible(bool visible)
    {
        foreach (var canvas in GUICanvases)
        {
            canvas.enabled = visible;
        }
    }

    public GenericPopup SpawnPopup(int owner)
    {
        // Passing the stored owner always matches, so a new popup replaces the old one whoever
        // owned it.
        DestroyPopup(PopupOwner);
        GenericPopup spawned = GameObject.Instantiate<GenericPopup>(Instance.PopupPrefab, Input.mousePosition, Quaternion.identity, GUIRoot);
        Popup = spawned;
        PopupOwner = owner;
        return spawned;
    }

    public IconPopup SpawnIconPopup(int owner)
    {
        DestroyPopup(PopupOwner);
        IconPopup spawned = GameObject.Instantiate<IconPopup>(Instance.IconPopupPrefab, Input.mousePosition, Quaternion.identity, GUIRoot);
        Popup = spawned;
        PopupOwner = owner;
        return spawned;
    }

    public PuppetPopup SpawnPuppetPopup(int owner)
    {
        DestroyPopup(PopupOwner);
        PuppetPopup spawned = GameObject.Instantiate<PuppetPopup>(PuppetPopupPrefab, Input.mousePosition, Quaternion.identity, GUIRoot);
        Popup = spawned;
        PopupOwner = owner;
        return spawned;
    }

    public void DestroyPopup(int owner)
    {
        if (Popup)
        {
            // Owner 0 matches any popup; a late exit call from an earlier owner leaves a newer
            // owner's popup in place.
            if (owner == PopupOwner || owner == 0)
            {
                GameObject.Destroy(Popup.gameObject);
                Popup = null;
            }
        }
    }
}
