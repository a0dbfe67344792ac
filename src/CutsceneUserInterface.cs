/*
 * Plays a Cutscene on a canvas as chained coroutines that wait in real time, so it advances while
 * game time is paused. StartCutscene blocks player input, shows CutsceneObjects and copies the
 * dialog into DialogRemaining. NextLine then takes one line at a time: it runs a command line and
 * moves straight on, or it shows a dialog line and stops until an advance button press, which
 * Update turns into a fresh NextLine. When no lines remain, CutsceneEnded restores pause state,
 * input and the game UI, then raises OnCutsceneEnded after the exit time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;

[RequireComponent(typeof(Canvas))]
public class CutsceneUserInterface : MonoBehaviour
{
    public UnityEvent OnCutsceneEnded;
    public IntEvent OnCutsceneTrigger;
    /// <summary>
    /// Counts $Trigger commands within the running cutscene and is reset on start, so the first
    /// trigger sends 0 and the second sends 1.
    /// </summary>
    int Trigger;

    Cutscene ActiveCutscene;
    List<Cutscene.CutsceneDialogLine> DialogRemaining;
    public Text DialogPuppetName;
    public Text DialogText;
    public Image LeftFullBody;
    public Image RightFullBody;
    public Image DialogPuppetIcon;
    public Animator LeftCharacterAnimator;
    public Animator RightCharacterAnimator;
    public Animator CutsceneAnimator;
    public Animator DialogBoxAnimator;

    public static CutsceneUserInterface Instance;

    CutsceneCharacter LeftCharacter;
    CutsceneCharacter RightCharacter;

    static float TimeBetweenDialog;

    Player InputPlayer;//Dirty Hack!

    /// <summary>
    /// To be enabled/disabled on cutscene start/end
    /// </summary>
    public GameObject[] CutsceneObjects;

    public float CharacterGoOutTime;
    public float CharacterGoInTime;
    public float CutsceneStartTime;
    public float CutsceneEndTime;
    public float DialogboxHideTime;
    public float DialogboxShowTime;

    public AudioSource DialogeAudioPlayer;

    /// <summary>
    /// True only while a dialog line is fully shown; presses during transitions or command lines
    /// are dropped.
    /// </summary>
    bool CanClickNext;

    public void Awake()
    {
        InputPlayer = ReInput.players.GetPlayer(0);
        Instance = this;
        // Sets each side's animator to its screen side once, and the cutscene objects stay hidden
        // until a cutscene starts.
        LeftCharacterAnimator.SetBool("IsLeft", true);
        RightCharacterAnimator.SetBool("IsLeft", false);
        foreach(var cutsceneObject in CutsceneObjects)
        {
            cutsceneObject.SetActive(false);
        }
    }

    public void StartCutscene(Cutscene Cutscene)
    {
        StartCoroutine(StartCutsceneInternal(Cutscene));
        GameManager.Instance.AcceptPlayerInput = false;
    }

    public IEnumerator StartCutsceneInternal(Cutscene Cutscene)
    {
        Trigger = 0;
        Debug.Log("Starting cutscene " + Cutscene.name);
        foreach (var cutsceneObject in CutsceneObjects)
        {
            cutsceneObject.SetActive(true);
        }
        ActiveCutscene = Cutscene;

        if (Cutscene.GameIsPaused)
        {
            // Pauses under this component's instance ID; CutsceneEnded unpauses with the same ID
            // whether or not this cutscene paused.
            TimeManager.Instance.Pause(GetInstanceID());
        }
        // The lines are copied, so consuming them in NextLine leaves the asset's list untouched.
        DialogRemaining = new List<Cutscene.CutsceneDialogLine>();
        foreach (var line in Cutscene.Dialoge)
        {
            DialogRemaining.Add(line);
        }
        CutsceneAnimator.SetBool("Visible", true);

        yield return new WaitForSecondsRealtime(CutsceneStartTime);

        // The game UI is hidden only after CutsceneStartTime, giving the cutscene animation time
        // to appear.
        GUIManager.Instance.SetUserInterfaceVisible(false);

        StartCoroutine(NextLine());
    }

    public void Update()
    {
        if(ActiveCutscene != null && CanClickNext)
        {
            if(InputPlayer.GetButtonDown("Cast Spell Slot 1") || InputPlayer.GetButtonDown("Telekinesis Spell"))
            {
                // Stopping every coroutine cuts the current line's remaining wait short before the
                // next line starts.
                StopAllCoroutines();
                StartCoroutine(NextLine());
            }
        }
    }

    public IEnumerator CutsceneEnded()
    {
        TimeManager.Instance.Unpause(GetInstanceID());
        GameManager.Instance.AcceptPlayerInput = true;

        GUIManager.Instance.SetUserInterfaceVisible(true);
        // Clearing ActiveCutscene first stops Update from reacting to presses during the exit
        // animation.
        ActiveCutscene = null;
        LeftCharacterAnimator.SetBool("IsVisible", false);
        RightCharacterAnimator.SetBool("IsVisible", false);
        DialogBoxAnimator.SetBool("Visible", false);
        CutsceneAnimator.SetBool("Visible", false);

        // Forgetting both speakers makes the next cutscene animate each portrait in fresh.
        LeftCharacter = null;
        RightCharacter = null;

        yield return new WaitForSecondsRealtime(CutsceneEndTime);

        // Objects are hidden and listeners notified only after CutsceneEndTime has passed.
        foreach (var cutsceneObject in CutsceneObjects)
        {
            cutsceneObject.SetActive(false);
        }
        OnCutsceneEnded.Invoke();
    }

    public void SetImage(Image image, Sprite sprite, Animator animator)
    {
        // A null sprite hides both the image object and its animator's visible state.
        image.gameObject.SetActive(sprite != null);
        animator.SetBool("IsVisible", sprite != null);
        image.sprite = sprite;
    }

    public bool IsCommand(Cutscene.CutsceneDialogLine line)
    {
        // A line counts as a command when either marker appears anywhere in its text, not only at
        // the start.
        return line.Line.Contains(Cutscene.FadeOutCommand) || line.Line.Contains(Cutscene.TriggerCommand);
    }

    public IEnumerator NextLine()
    {
        CanClickNext = false;
        LeftCharacterAnimator.SetBool("IsTalking", false);
        RightCharacterAnimator.SetBool("IsTalking", false);
        // Each step first hides the dialog box, stops both talking animations and waits
        // DialogboxHideTime for the box to close.
        DialogBoxAnimator.SetBool("Visible", false);

        yield return new WaitForSecondsRealtime(DialogboxHideTime);

        if (DialogRemaining.Count > 0)
        {
            var line = DialogRemaining[0];
            DialogRemaining.RemoveAt(0);
            //Commands

            if (IsCommand(line))
            {
                yield return ExecuteCommand(line);
                // Commands chain straight to the next line without waiting for a press.
                StartCoroutine(NextLine());
            }
            else
            {
                //Dialog
                Animator animator;
                
                if (line.Character.Position == CutsceneCharacter.CharacterPosition.Left)
                {
                    animator = LeftCharacterAnimator;
                    //Change sprite
                    if (line.Character != LeftCharacter)
                    {
                        // Only a different speaker on that side is switched in; consecutive lines
                        // by the same character keep the portrait.
                        yield return SwitchCharacterTo(line.Character);
                    }
                }
                else
                {
                    animator = RightCharacterAnimator;
                    if (line.Character != RightCharacter)
                    {
                        yield return SwitchCharacterTo(line.Character);
                    }
                }



                DialogPuppetName.text = line.Character.CharacterName;
                DialogText.text = line.Line;

                //enable dialogbox
                DialogBoxAnimator.SetBool("Visible", true);

                yield return new WaitForSecondsRealtime(DialogboxShowTime);

                if(line.Audio)
                {
                    DialogeAudioPlayer.PlayOneShot(line.Audio);
                }

                // Advancing opens only after the box has shown and audio has started. After the
                // talking wait this coroutine ends without starting another line, so the cutscene
                // holds until a press.
                CanClickNext = true;
                animator.SetBool("IsTalking", true);
                // A press during this wait stops this coroutine, so only an unskipped line clears
                // its own talking flag here.
                yield return new WaitForSecondsRealtime(line.Duration);
                animator.SetBool("IsTalking", false);
            }


        }
        else
        {
            // With no lines left the ending starts; CanClickNext is already false, so presses
            // cannot restart NextLine.
            StartCoroutine(CutsceneEnded());
        }
    }

    IEnumerator ExecuteCommand(Cutscene.CutsceneDialogLine line)
    {
        // $FadeOut is checked first, so a line with both markers only fades out. The side comes
        // from the line's Character, so a fade-out line needs one set.
        if (line.Line.Contains(Cutscene.FadeOutCommand))
        {
            Animator charAnimator;
            if (line.Character.Position == CutsceneCharacter.CharacterPosition.Left)
            {
                charAnimator = LeftCharacterAnimator;
                // Clearing the side's character lets the next speaker there animate in with no
                // go-out step.
                LeftCharacter = null;
            }
            else
            {
                charAnimator = RightCharacterAnimator;
                RightCharacter = null;
            }
            charAnimator.SetBool("IsVisible", false);
            yield return new WaitForSecondsRealtime(CharacterGoOutTime);
        }
        else if (line.Line.Contains(Cutscene.TriggerCommand))
        {
            OnCutsceneTrigger.Invoke(Trigger++);
        }
        else
        {
            Debug.LogWarning("Does not contain command: " + line.Line);
        }
    }

    /// <summary>
    /// Records the new character for its side before animating. If someone was already shown there,
    /// it plays the go-out and waits CharacterGoOutTime. It swaps the sprite only after that, while
    /// the portrait is hidden, and then waits CharacterGoInTime.
    /// </summary>
    IEnumerator SwitchCharacterTo(CutsceneCharacter character)
    {
        //Animate out
        CutsceneCharacter previousCharacter;
        Image charImage;
        Animator charAnimator;
        if (character.Position == CutsceneCharacter.CharacterPosition.Left)
        {
            previousCharacter = LeftCharacter;
            charImage = LeftFullBody;
            charAnimator = LeftCharacterAnimator;
            LeftCharacter = character;
        }
        else
        {
            previousCharacter = RightCharacter;
            charImage = RightFullBody;
            charAnimator = RightCharacterAnimator;
            RightCharacter = character;
        }

        if (previousCharacter)
        {
            charAnimator.SetBool("IsVisible", false);

            yield return new WaitForSecondsRealtime(CharacterGoOutTime);
        }

        charImage.sprite = character.FullbodySprite;
        charAnimator.SetBool("IsVisible", true);
        yield return new WaitForSecondsRealtime(CharacterGoInTime);
    }
}
