/*
 * Asset for a cutscene speaker: its shown name, its full-body portrait, and the screen side its
 * portrait and animator use.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Cutscene/Character")]
public class CutsceneCharacter : SerializedScriptableObject
{
    public string CharacterName;

    [AssetIcon]
    public Sprite FullbodySprite;

    public CharacterPosition Position;

    public enum CharacterPosition
    {
        Left,
        Right
    }
}
