/*
 * Holds the text names of the game's input actions as string constants, so code can refer to each
 * action through a field instead of repeating the literal. Each value has to match, character for
 * character, the name it is looked up by.
 */
using UnityEngine;

public class InputNames
{
    public const string GatherMinions = "Gather minions";
    public const string CommandMinions = "Command minions";
    public const string MoveVertical = "Move Vertical"; 
    public const string MoveHorizontal = "Move Horizontal";
    public const string CastSpell1 = "Cast Spell Slot 1";
    public const string CastSpell2 = "Cast Spell Slot 2";
    public const string CastSpell3 = "Cast Spell Slot 3";
    public const string CastSpell4 = "Cast Spell Slot 4";
    public const string CastSpell5 = "Cast Spell Slot 5";
    /// <summary>
    /// The field name and its text differ here: GrabObject holds the telekinesis spell's input
    /// name.
    /// </summary>
    public const string GrabObject = "Telekinesis Spell";
    public const string CursorHorizontal = "Cursor Horizontal";
    public const string CursorVertical = "Cursor Vertical";
    public const string ChooseMinion = "Choose minion";
    public const string ChangeCamera = "Change camera";
    public const string ShowMenu = "Show menu";
    public const string HideUserInterface = "Hide user interface";
    public const string TakeScreenshot = "Take screenshot";
    public const string GatherAllMinions = "Gather all minions";
    /// <summary>
    /// Unlike the other names, this value has no spaces.
    /// </summary>
    public const string MoveCamera = "MoveCamera";
    public const string CameraHorizontal = "Move Camera Horizontal";
    public const string CameraVertical = "Move Camera Vertical";
}
