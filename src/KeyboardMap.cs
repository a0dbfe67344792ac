/*
 * Keyboard-and-mouse map that draws a binding. The first controller in the given array with an
 * element for the action wins. Its element name either picks a sprite from SpecialImages with
 * blank text, or is written as text over the generic KeyImage.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyboardMap : IControllerMap
{
    public Sprite KeyImage;
    public Dictionary<string, Sprite> SpecialImages;
    public override void SetKeybindImage(KeybindImage keybind, Rewired.Controller[] controllers, Rewired.Player player)
    {
        var action = GetAction(keybind.Keybind);

        Rewired.ActionElementMap map = null;
        if (action != null)
        {
            foreach (var controller in controllers)
            {
                map = ActionElement(action, controller, player);
                if(map != null)
                {
                    break;
                }
            }
        }

        if (map != null)
        {
            var keyName = map.elementIdentifierName;

            if (SpecialImages.ContainsKey(keyName))
            {
                // Text stays enabled below for special keys but shows nothing.
                keybind.Text.text = string.Empty;
                keybind.Image.sprite = SpecialImages[keyName];
            }
            else
            {
                keybind.Text.text = map.elementIdentifierName;
                keybind.Image.sprite = KeyImage;
            }
            keybind.Image.enabled = true;
            keybind.Text.enabled = true;

        }
        else
        {
            // If the action is unknown or no controller binds it, both the image and the label are
            // hidden.
            keybind.Image.enabled = false;
            keybind.Text.enabled = false;
        }
    }
}
