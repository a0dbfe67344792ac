/*
 * Asset holding the ordered dialog lines of a cutscene and whether the game pauses while it plays.
 * Lines whose text contains $FadeOut or $Trigger are run as commands by CutsceneUserInterface
 * instead of being shown.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Cutscene/Cutscene")]
public class Cutscene : ScriptableObject
{
    [TableList]
    public List<CutsceneDialogLine> Dialoge;
    public bool GameIsPaused;

    public const string FadeOutCommand = "$FadeOut";
    public const string TriggerCommand = "$Trigger";

    [System.Serializable]
    public struct CutsceneDialogLine
    {
        [TableColumnWidth(120)]
        [AssetList]
        public CutsceneCharacter Character;
        [TableColumnWidth(120)]
        public AudioClip Audio;
        [Multiline(6)]
        public string Line;
        /// <summary>
        /// Uses the audio length when a clip is set, otherwise 0.4 seconds per space-separated
        /// word; "Run, skeletons, run!" has 3 words and lasts 1.2 seconds.
        /// </summary>
        public float Duration
        {
            get
            {
                if(Audio)
                {
                    return Audio.length;
                }
                return Line.Split(' ').Length * timePerWord;
            }
        }

        private static float timePerWord = 0.4f;
    }
}
