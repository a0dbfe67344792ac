/*
 * Popup showing an icon, a title and a description; SetDescription fills all three and SetColor
 * tints only the title.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconPopup : IPopup
{
    public Image Image;
    public Text Title;
    public Text Description;
    
    public void Awake()
    {
        
    }

    public void SetDescription(string title, string description, Sprite Icon)
    {
        this.Title.text = title;
        Description.text = description;
        Image.sprite = Icon;
    }

    public void SetColor(Color color)
    {
        this.Title.color = color;
    }
}
