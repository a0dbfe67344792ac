/*
 * Shows the selected puppet's name, a health slider, and icons for its equipped items and visible
 * effects. Selecting a puppet releases the previous one, subscribes to the new puppet's item and
 * effect events, and builds both icon lists. Each of those events rebuilds its whole list from the
 * puppet's state. Clicking an item icon drops that item, and the dialog stays hidden whenever no
 * puppet is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PuppetDialog : MonoBehaviour
{
    private Puppet SelectedPuppet;
    public Text PuppetName;

    public Transform ItemContainer;
    public ItemGUI ItemPrefab;
    private List<ItemGUI> ItemsIcons = new List<ItemGUI>();

    public Transform EffectsContainer;
    public EffectsIcon EffectsPrefab;
    private List<EffectsIcon> EffectsIcons = new List<EffectsIcon>();

    public HealthSlider HealthSlider;

    private void Start()
    {
        EventManager.Instance.OnPuppetSelected += NewPuppetSelected;
        EventManager.Instance.OnPuppetDeselected += PuppetDeselected;
        // The handlers stay subscribed while the object is inactive, so a later selection can show
        // it again.
        gameObject.SetActive(false);
    }

    private void PuppetDeselected(Puppet puppet)
    {
        // The check makes a call with nothing selected do nothing, which NewPuppetSelected relies
        // on when it passes a null SelectedPuppet.
        if (SelectedPuppet != null)
        {
            HealthSlider.DetachPuppet();
            puppet.OnItemAdded -= ItemsChanged;
            puppet.OnItemRemoved -= ItemsChanged;
            puppet.OnEffectAdded -= EffectChanged;
            puppet.OnEffectRemoved -= EffectChanged;

            SelectedPuppet = null;
            gameObject.SetActive(false);
        }
    }

    private void NewPuppetSelected(Puppet puppet)
    {
        // The previous puppet is released first so its events stop rebuilding this dialog's icons.
        PuppetDeselected(SelectedPuppet);
        SelectedPuppet = puppet;

        PuppetName.text = puppet.Name;

        HealthSlider.AttachToPuppet(puppet);

        puppet.OnItemAdded += ItemsChanged;
        puppet.OnItemRemoved += ItemsChanged;
        // Calling the handler directly builds the initial list; the item argument is not used.
        ItemsChanged(null, puppet);

        puppet.OnEffectAdded += EffectChanged;
        puppet.OnEffectRemoved += EffectChanged;

        EffectChanged(null, puppet);

        gameObject.SetActive(true);
    }

    private void EffectChanged(EffectInstance newEffect, Puppet puppet)
    {
        foreach (EffectsIcon ico in EffectsIcons)
        {
            GameObject.Destroy(ico.gameObject);
        }
        // Destroy runs at the end of the frame, but the list is cleared at once so that only the
        // new icons are tracked.
        EffectsIcons.Clear();

        foreach (EffectInstance effect in puppet.State.ActiveEffects)
        {
            if (effect.Effect.VisibleInUI)
            {
                EffectsIcon Icon = GameObject.Instantiate(EffectsPrefab, EffectsContainer);
                Icon.SetEffect(effect.Effect);
                EffectsIcons.Add(Icon);
            }
        }
    }

    private void ItemsChanged(IItem NewItem, Puppet puppet)
    {
        foreach (ItemGUI ico in ItemsIcons)
        {
            // The click handler is removed from each old icon before it is destroyed, so those
            // icons no longer call RemoteItem.
            ico.OnClick -= RemoteItem;
            GameObject.Destroy(ico.gameObject);
        }
        ItemsIcons.Clear();

        foreach (EquipmentItem item in puppet.State.EquippedItems)
        {
            if (item.HideInUI == false)
            {
                ItemGUI Icon = GameObject.Instantiate(ItemPrefab, ItemContainer);
                Icon.SetItem(item);
                ItemsIcons.Add(Icon);

                Icon.OnClick += RemoteItem;
            }
        }
    }

    public void RemoteItem(ItemGUI item)
    {
        // Items that are not EquipmentItem cast to null and are skipped.
        EquipmentItem Item = item.item as EquipmentItem;
        if (Item)
        {
            SelectedPuppet.DropItem(Item);
        }
    }
}
