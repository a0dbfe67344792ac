/*
 * Icon for one item that shows a description popup while hovered and reports clicks through
 * OnClick. The icon's instance ID is the popup owner, so its exit and destroy handlers remove only
 * a popup it spawned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemGUI : MonoBehaviour
{
    public IItem item;
    

    public void SetItem(IItem item)
    {
        this.item = item;
        GetComponent<Image>().sprite = item.Icon;
    }

    public void MouseOver()
    {
        IconPopup popup = GUIManager.Instance.SpawnIconPopup(GetInstanceID());
        popup.SetDescription(item.Name, item.GetDescription(), item.Icon);
        popup.SetColor(item.ItemColor);
    }

    public void MouseExit()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }

    public delegate void ItemGUIDelegate(ItemGUI item);
    public event ItemGUIDelegate OnClick;

    public void MouseClick()
    {
        // With no handler attached, a click does nothing.
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

    private void OnDestroy()
    {
        GUIManager.Instance.DestroyPopup(GetInstanceID());
    }
}
