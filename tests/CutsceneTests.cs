/*
 * Plays scripted cutscenes frame by frame. Build wires a CutsceneIngame to a UI of texts, images,
 * animators and an audio source, with every transition set to 0.1 s. Press holds a Rewired action
 * for one 0.02 s frame. The tests follow each line through the texts, animator bools, HUD canvas
 * and pause state. Lines reading $Trigger or $FadeOut are expected to act rather than be shown,
 * and trigger 0 records 0 in fired.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests : World
{
    CutsceneUserInterface ui;
    Canvas hud;
    GameObject panel;
    readonly List<int> fired = new List<int>();
    readonly CutsceneCharacter reva, bones;

    /// <summary>
    /// Reva stands on the left and Bones on the right, which decides whether the left or right
    /// animator the tests watch.
    /// </summary>
    public CutsceneTests()
    {
        reva = Character("Reva", CutsceneCharacter.CharacterPosition.Left);
        bones = Character("Bones", CutsceneCharacter.CharacterPosition.Right);
    }

    static CutsceneCharacter Character(string name, CutsceneCharacter.CharacterPosition side)
    {
        var c = Asset<CutsceneCharacter>();
        c.CharacterName = name;
        c.Position = side;
        return c;
    }

    static T New<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static Cutscene.CutsceneDialogLine Line(CutsceneCharacter who, string text, AudioClip audio = null)
    {
        return new Cutscene.CutsceneDialogLine { Character = who, Line = text, Audio = audio };
    }

    CutsceneIngame Build(bool paused, params Cutscene.CutsceneDialogLine[] lines)
    {
        Host.BeginScene();
        var managers = new GameObject("Managers");
        managers.AddComponent<GameManager>();
        managers.AddComponent<TimeManager>();
        hud = New<Canvas>("HUD");
        managers.AddComponent<GUIManager>().GUICanvases = new[] { hud };
        ui = New<CutsceneUserInterface>("Cutscene UI");
        ui.DialogPuppetName = New<Text>("Name");
        ui.DialogText = New<Text>("Text");
        ui.LeftFullBody = New<Image>("Left");
        ui.RightFullBody = New<Image>("Right");
        ui.LeftCharacterAnimator = New<Animator>("Left anim");
        ui.RightCharacterAnimator = New<Animator>("Right anim");
        ui.CutsceneAnimator = New<Animator>("Cutscene anim");
        ui.DialogBoxAnimator = New<Animator>("Box anim");
        ui.DialogeAudioPlayer = New<AudioSource>("Voice");
        panel = new GameObject("Panel");
        ui.CutsceneObjects = new[] { panel };
        ui.CharacterGoOutTime = ui.CharacterGoInTime = ui.CutsceneStartTime = ui.CutsceneEndTime = 0.1f;
        ui.DialogboxHideTime = ui.DialogboxShowTime = 0.1f;
        var cutscene = Asset<Cutscene>();
        cutscene.GameIsPaused = paused;
        cutscene.Dialoge = new List<Cutscene.CutsceneDialogLine>(lines);
        var ingame = New<CutsceneIngame>("Ingame");
        ingame.Cutscene = cutscene;
        ingame.OnCutsceneTrigger = new[] { new UnityEvent(), null };
        ingame.OnCutsceneTrigger[0].AddListener(() => fired.Add(0));
        Host.EndScene();
        return ingame;
    }

    static void Press(string action = "Cast Spell Slot 1")
    {
        var player = ReInput.players.GetPlayer(0);
        player.SetValue(action, 1);
        Host.Step(0.02f);
        player.SetValue(action, 0);
    }

    /// <summary>
    /// Steps at most 200 frames, 4 s of game time, then asserts, so a stalled cutscene fails
    /// instead of hanging the test.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++)
        {
            Host.Step(0.02f);
        }
        Assert.True(done());
    }

    [Fact]
    public void CutscenePlaysItsLinesTriggersAndFadesToTheEnd()
    {
        var voice = AudioClip.Create("hello", 1f);
        var ingame = Build(false, Line(reva, "Hello there", voice), Line(bones, "Hi"), Line(bones, "$Trigger"),
            Line(reva, "$FadeOut"), Line(bones, "Bye now"));
        bool ended = false;
        ingame.OnCutsceneEnded.AddListener(() => ended = true);
        ingame.RunOnSceneStart = true;
        Host.Step(0.02f);
        Assert.False(GameManager.Instance.AcceptPlayerInput);
        Assert.True(panel.activeInHierarchy);
        Run(0.5f);
        Assert.False(hud.enabled);
        Assert.Equal("Reva", ui.DialogPuppetName.text);
        Assert.Equal("Hello there", ui.DialogText.text);
        Assert.Equal(voice, ui.DialogeAudioPlayer.Played[0].clip);
        Press();
        Run(0.5f);
        Assert.Equal("Bones", ui.DialogPuppetName.text);
        Assert.True(ui.LeftCharacterAnimator.GetBool("IsVisible"));
        // This press lets $Trigger and $FadeOut pass with no further press: the trigger fires
        // once, Reva, named by $FadeOut, leaves the left, and the last line shows.
        Press();
        Run(0.7f);
        Assert.Equal(new[] { 0 }, fired);
        Assert.Equal("Bye now", ui.DialogText.text);
        Assert.False(ui.LeftCharacterAnimator.GetBool("IsVisible"));
        Assert.True(ui.RightCharacterAnimator.GetBool("IsVisible"));
        // On the last line this action ends the cutscene: input and HUD are back within 0.15 s,
        // but OnCutsceneEnded and the hidden panel come only after a further 0.2 s.
        Press("Telekinesis Spell");
        Run(0.15f);
        Assert.True(GameManager.Instance.AcceptPlayerInput);
        Assert.True(hud.enabled);
        Assert.False(ended);
        Run(0.2f);
        Assert.True(ended);
        Assert.False(panel.activeInHierarchy);
        Assert.False(ui.CutsceneAnimator.GetBool("Visible"));
    }

    [Fact]
    public void ALineTalksForItsAudioOrPointFourSecondsAWord()
    {
        Build(false, Line(reva, "One two three"), Line(bones, "Hi", AudioClip.Create("hi", 0.3f))).StartCutscene();
        RunUntil(() => ui.LeftCharacterAnimator.GetBool("IsTalking"));
        Run(1.1f);
        Assert.True(ui.LeftCharacterAnimator.GetBool("IsTalking"));
        Run(0.2f);
        Assert.False(ui.LeftCharacterAnimator.GetBool("IsTalking"));
        Press();
        RunUntil(() => ui.RightCharacterAnimator.GetBool("IsTalking"));
        Run(0.2f);
        Assert.True(ui.RightCharacterAnimator.GetBool("IsTalking"));
        Run(0.2f);
        Assert.False(ui.RightCharacterAnimator.GetBool("IsTalking"));
    }

    [Fact]
    public void APressSkipsOnlyOnceTheLineIsShown()
    {
        Build(false, Line(reva, "One"), Line(bones, "Two"), Line(reva, "Three")).StartCutscene();
        RunUntil(() => ui.DialogText.text == "One");
        Press();
        Run(1f);
        Assert.Equal("One", ui.DialogText.text);
        Press();
        RunUntil(() => ui.RightCharacterAnimator.GetBool("IsTalking"));
        Press("Telekinesis Spell");
        RunUntil(() => ui.DialogText.text == "Three");
    }

    [Fact]
    public void APausingCutsceneRunsOnRealTimeAndUnpausesAtTheEnd()
    {
        var ingame = Build(true, Line(reva, "Wait"));
        ingame.StartCutscene();
        Assert.True(TimeManager.Instance.IsPaused);
        RunUntil(() => ui.LeftCharacterAnimator.GetBool("IsTalking"));
        Assert.True(Time.timeScale < 0.001f);
        Press();
        RunUntil(() => GameManager.Instance.AcceptPlayerInput);
        Assert.False(TimeManager.Instance.IsPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TriggersCountFromZeroInEachCutscene()
    {
        int ended = 0;
        var ingame = Build(false, Line(reva, "$Trigger"), Line(reva, "$Trigger"), Line(reva, "$Trigger"));
        ingame.OnCutsceneEnded.AddListener(() => ended++);
        ingame.StartCutscene();
        RunUntil(() => ended == 1);
        ingame.StartCutscene();
        RunUntil(() => ended == 2);
        Assert.Equal(new[] { 0, 0 }, fired);
    }
}
