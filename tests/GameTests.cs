/*
 * Exercises the game's scripts on the Engine frame loop: each test builds only the objects it
 * needs, runs frames of 0.1 s with Engine.Frame, and checks stress, animator parameters, FSM
 * states and recorded Wwise calls. All tests share static state: the engine's object list, the
 * stress in Globals and the AkSoundEngine collections. Parallel runs are therefore turned off, and
 * every test starts and ends with a reset. Helpers push verbs straight into Globals.VerbSelected
 * and build one-state FSMs whose state is entered on the first frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.FsmActions;
using Assets.Code.UI;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds its part of the scene and runs frames of 0.1 s; the scene, stress and Wwise are
/// reset between tests.
/// </summary>
public class GameTests : IDisposable {
    /// <summary>
    /// Resetting in the constructor as well as in Dispose clears anything left behind before the
    /// first test.
    /// </summary>
    public GameTests() => Dispose();

    public void Dispose() {
        Engine.Clear();
        Globals.SetStress(0);
        AkSoundEngine.RTPCValues.Clear();
        AkSoundEngine.States.Clear();
        AkSoundEngine.PostedEvents.Clear();
    }

    static float Stress => Globals.StressClamped.Value;

    static void Frames(int count) {
        for (int i = 0; i < count; i++) {
            Engine.Frame(0.1f);
        }
    }

    /// <summary>
    /// Sends a verb as if it had been chosen from the menu, with no menu or key presses involved.
    /// </summary>
    static void Select(string text, bool isAudioEvent = false) =>
        Globals.VerbSelected.OnNext(new Verb { Text = text, IsAudioEvent = isAudioEvent });

    /// <summary>
    /// Start is the FSM's first state, so the first frame enters it and runs its actions' OnEnter,
    /// then their OnUpdate.
    /// </summary>
    static PlayMakerFSM Fsm(string name, params FsmStateAction[] actions) {
        var fsm = new GameObject(name).AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Start", actions);
        return fsm;
    }

    [Fact]
    public void GlobalsClampStressAndIncrementFromTheClampedValue() {
        // The expected 70 means 150 is held as 100 before the -30 applies; -90 from 70 would be
        // -20 and is expected to stop at 0.
        Globals.SetStress(150);
        Globals.IncrementStress(-30);
        Assert.Equal(70, Stress);
        Globals.IncrementStress(-90);
        Assert.Equal(0, Stress);
    }

    [Fact]
    public void MenuMovesTheHighlightAndSendsTheHighlightedVerb() {
        var prefab = new GameObject("Item").AddComponent<MenuItem>();
        prefab.TextUI = prefab.gameObject.AddComponent<TextMeshProUGUI>();
        var cursor = new GameObject("Cursor").AddComponent<RectTransform>();
        cursor.SetParent(prefab.transform);
        (prefab.ShowWhenHighlighted, prefab.ShowWhenNotHighlighted) = (new List<RectTransform> { cursor }, new List<RectTransform>());
        var menu = new GameObject("Menu").AddComponent<Menu>();
        menu.MenuItemPrefab = prefab;
        menu.MenuVerbs = new[] { "Praise", "Scold", "Hug" }.Select(text => new Verb { Text = text }).ToList();
        var sent = new List<string>();
        using var subscription = Globals.VerbSelected.Subscribe(verb => sent.Add(verb.Text));
        string Shown() => string.Join(" ", Enumerable.Range(0, menu.transform.childCount)
            .Select(i => menu.transform.GetChild(i).GetComponent<MenuItem>())
            .Select(item => (item.ShowWhenHighlighted[0].gameObject.activeSelf ? "*" : "") + item.TextUI.text));

        // One key per frame, so GetKeyDown sees each press on its own frame.
        void Press(params KeyCode[] keys) => keys.ToList().ForEach(key => Engine.Frame(0.1f, key));

        // After these four presses the test expects Scold highlighted; after the next four, no
        // item highlighted and exactly two verbs sent, Scold and then Praise.
        Press(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
        Assert.Equal("Praise *Scold Hug", Shown());
        Press(KeyCode.UpArrow, KeyCode.Return, KeyCode.UpArrow, KeyCode.Return);
        Assert.Equal("Praise Scold Hug", Shown());
        Assert.Equal(new[] { "Scold", "Praise" }, sent);
    }

    [Fact]
    public void ReactToWordsChangesStressForPraiseAndScoldUntilDestroyed() {
        var words = new GameObject("Words");
        words.AddComponent<ReactToWords>();
        // Lets ReactToWords' Start run before any verb is sent.
        Frames(1);
        Globals.SetStress(40);
        Select("Praise");
        // From 40, Praise is expected to bring stress to 10, and Scold with Hug to bring it to 60.
        Assert.Equal(10, Stress);
        Select("Scold");
        Select("Hug");
        Assert.Equal(60, Stress);

        // Destroy takes effect at the end of the next frame, after which Scold is expected to
        // leave stress at 60.
        UnityEngine.Object.Destroy(words);
        Frames(1);
        Select("Scold");
        Assert.Equal(60, Stress);
    }

    [Fact]
    public void InitializerJoinsStressSliderFsmsAndWwise() {
        var initializer = new GameObject("Initializer").AddComponent<Initializer>();
        var slider = initializer.StressSlider = new GameObject("Slider").AddComponent<Slider>();
        var (girl, parent) = (initializer.GirlFsm = Fsm("Girl"), initializer.ParentFsm = Fsm("Parent"));
        // Each FSM gets only its own verb's transition, so the check below holds whether a verb
        // reaches one FSM or both.
        foreach (var (fsm, verb) in new[] { (girl, "Stroke"), (parent, "Hug") }) {
            fsm.Fsm.AddState(verb);
            fsm.Fsm.AddTransition("Start", verb, verb);
        }
        initializer.Stress = 30;
        // After one frame the slider is expected to show the Initializer's 30. From then on,
        // changes are expected to flow both ways: from slider to stress, and from stress to the
        // slider, the FSM variable and the Stress RTPC.
        Frames(1);
        Assert.Equal(30, slider.value);
        slider.value = 45;
        Assert.Equal(45, Stress);
        Globals.IncrementStress(10);
        Assert.Equal(55, slider.value);
        Assert.Equal(55, girl.FsmVariables.GetFsmFloat("Stress").Value);
        Assert.Equal(55, AkSoundEngine.RTPCValues["Stress"]);

        Select("Stroke");
        Select("Hug");
        // Only the verb flagged as an audio event is expected among the posted Wwise events.
        Select("Scold", true);
        Assert.Equal("Stroke Hug", girl.ActiveStateName + " " + parent.ActiveStateName);
        Assert.Equal(new[] { "Scold" }, AkSoundEngine.PostedEvents);
    }

    [Fact]
    public void StressActionsRunInTheirStatesAndTouchCountsOnlyWhileItsStateIsActive() {
        // The start state holds the ramp and the touch reaction. The checks allow 3 decimal places
        // because ten float steps of 0.1 s need not sum to exactly 1.
        var fsm = Fsm("Girl", new RampStress { StressPerSecond = 10 }, new ReactToTouch());
        fsm.Fsm.AddState("Adjust", new AdjustStress { DeltaStress = -20 });
        fsm.Fsm.AddState("Set", new SetStress { NewStress = 5 });
        fsm.Fsm.AddTransition("Start", "Hug", "Adjust");
        fsm.Fsm.AddTransition("Adjust", HutongGames.PlayMaker.Fsm.Finished, "Start");
        fsm.Fsm.AddTransition("Start", "Arrived", "Set");
        Globals.SetStress(20);
        // Ten frames are one second at 10 per second, so 20 rises to 30.
        Frames(10);
        Assert.Equal(30, Stress, 3);
        Select("Stroke");
        Select("Squeeze");
        // Stroke and Squeeze are expected to add 30 between them; no ReactToWords exists here, so
        // Praise should not count.
        Select("Praise");
        Assert.Equal(60, Stress, 3);

        // SendEvent enters Adjust at once. If its actions all finish on entering, Run raises
        // FINISHED inside the same call and Start is active again before the Stroke, so 60 - 20
        // plus that Stroke is expected to give 50.
        fsm.SendEvent("Hug");
        Select("Stroke");
        Assert.Equal(50, Stress, 3);

        // In Set, the Stroke and five frames are expected to leave stress at exactly 5, so neither
        // the ramp nor the touch reaction acts outside Start.
        fsm.SendEvent("Arrived");
        Select("Stroke");
        Frames(5);
        Assert.Equal(5, Stress);
    }

    [Fact]
    public void ControllerMoveToCapsEachStepAndSendsItsFinishEvent() {
        var target = new GameObject("Target") { transform = { position = new Vector3(3, 0, 4) } };
        var fsm = Fsm("Mover", new ControllerMoveTo {
            targetGameObject = new FsmGameObject { Value = target }, maxSpeed = 2, finishDistance = 0.5f,
            finishEvent = new FsmEvent("Arrived"),
        });
        var mover = fsm.gameObject.AddComponent<CharacterController>().transform;
        fsm.Fsm.AddState("There");
        fsm.Fsm.AddTransition("Start", "Arrived", "There");

        // The direction to (3, 0, 4) is (0.6, 0, 0.8), and 2 per second over 0.1 s caps the step
        // at 0.2, so z is expected at 0.16 and x at 0.12.
        Frames(1);
        Assert.Equal(0.16f, mover.position.z, 4);
        // Closing the 4.5 left before the finish distance takes about 23 such steps in all, within
        // the 30 frames.
        Frames(30);
        Assert.Equal("There", fsm.ActiveStateName);
    }

    [Fact]
    public void MyPathFeedsTheNextNodeOnceCloseOnThePlaneAndStopsAtTheLast() {
        var fsm = Fsm("Girl");
        var path = fsm.gameObject.AddComponent<MyPath>();
        path.Fsm = fsm;
        // The nodes sit 3 above the mover, so being counted close at a gap of 0.5 in z shows that
        // only x and z are compared.
        path.Nodes = new[] { 0.5f, 5, 9 }.Select(z => new GameObject("Node") { transform = { position = new Vector3(0, 3, z) } }.transform).ToList();
        var targets = new List<float>();
        // Expected targets: the first node on the first frame, then the next once the mover is 0.5
        // from it. Jumping to z 9 while aiming at 5 gives no skip ahead, and the last node is kept
        // once reached.
        foreach (var z in new[] { 0, 0, 9, 4.5f, 4.5f, 9, 9 }) {
            path.transform.position = new Vector3(0, 0, z);
            Frames(1);
            targets.Add(fsm.FsmVariables.GetFsmGameObject("TargetNode").Value.transform.position.z);
        }
        Assert.Equal(new[] { 0.5f, 5, 5, 5, 9, 9, 9 }, targets);
    }

    [Fact]
    public void LoadLevelTriggerLoadsTheEndOnlyForTheGirl() {
        var end = new GameObject("End") { transform = { position = new Vector3(0, 0, 2) } };
        end.AddComponent<BoxCollider>();
        end.AddComponent<LoadLevelTrigger>();
        var girl = new GameObject("Girl") { tag = "Girl" }.AddComponent<CharacterController>();

        // The untagged Parent enters the default 1-unit box, moving from z 0 to z 2, and no load
        // is expected.
        new GameObject("Parent").AddComponent<CharacterController>().Move(new Vector3(0, 0, 2));
        Frames(1);
        Assert.Null(SceneManager.LoadedScene);
        // The Girl's Move sends OnTriggerEnter at once. The scene asked for loads at the start of
        // the next frame, which destroys every object, so the Girl then tests false.
        girl.Move(new Vector3(0, 0, 2));
        Frames(1);
        Assert.Equal("EndGameSplash", SceneManager.LoadedScene);
        Assert.False(girl);
    }

    [Fact]
    public void ShowIffStressDeltaHighShowsAfterAFastRiseForItsDuration() {
        var sign = new GameObject("Sign");
        new GameObject("Warning").AddComponent<ShowIffStressDeltaHigh>().Targets = new List<GameObject> { sign };
        Frames(1);
        // A rise of 0.5 between frames is expected not to show the sign, while a rise of 2 is; the
        // later fall of 30 is not expected to hide it early.
        Globals.IncrementStress(0.5f);
        Frames(1);
        Assert.False(sign.activeSelf);

        Globals.IncrementStress(2);
        Frames(1);
        Globals.IncrementStress(-30);
        // Still shown 8 frames on and hidden 3 frames later, so it stays up for about a second: at
        // least 9 frames and fewer than 12.
        Frames(8);
        Assert.True(sign.activeSelf);
        Frames(3);
        Assert.False(sign.activeSelf);
    }

    [Fact]
    public void SetAnimatorSpeedSetsSpeedMoodsHandAndRotation() {
        var parent = new GameObject("Parent") { transform = { localRotation = new Quaternion { y = 0.6f, w = 0.8f } } };
        var girl = new GameObject("Girl");
        var speed = girl.AddComponent<SetAnimatorSpeed>();
        speed.Parent = girl.AddComponent<Animator>();
        girl.transform.SetParent(parent.transform);
        speed.Child = new GameObject("Child").AddComponent<Animator>();
        speed.Child.SetBool("IsHoldingHand", true);
        var controller = girl.AddComponent<CharacterController>();
        Frames(1);
        // A move of (0.3, 0, 0.4) is 0.5 in one 0.1 s frame, which is expected to give a Speed of
        // 5.
        controller.Move(new Vector3(0.3f, 0, 0.4f));
        Frames(1);
        var animator = speed.Target;
        Assert.Equal(5, animator.GetFloat("Speed"), 4);
        Assert.True(animator.GetBool("IsHoldingHand"));
        Assert.Equal(parent.transform.localRotation, girl.transform.localRotation);

        var moods = new List<string>();
        // Expected: grumping at 65 and above, off at 55 and back on at 75; whining only at 92 and
        // 96.
        foreach (var stress in new[] { 96, 92, 89, 65, 55, 75 }) {
            Globals.SetStress(stress);
            Frames(1);
            moods.Add($"{animator.GetBool("IsGrumping")} {animator.GetBool("IsWhiny")}");
        }
        Assert.Equal(new[] { "True True", "True True", "True False", "True False", "False False", "True False" }, moods);
    }

    [Fact]
    public void AudioCharacterControllerSetsMovementTypeAndPostsFootsteps() {
        var animator = new GameObject("Model").AddComponent<Animator>();
        var audio = animator.gameObject.AddComponent<AudioCharacterController>();
        var movementTypes = new List<string>();
        // null leaves the animator with no state played, and no MovementType is expected; Jumping
        // is expected to keep the last type, Walking.
        foreach (var state in new[] { null, "Walking", "Jumping", "Stopped" }) {
            if (state != null) {
                animator.Play(state);
            }
            Frames(1);
            movementTypes.Add(AkSoundEngine.States.GetValueOrDefault("MovementType"));
        }
        Assert.Equal(new[] { null, "Walking", "Walking", "Stopped" }, movementTypes);

        audio.FootstepPlay();
        Assert.Equal(new[] { "ParentFootstep" }, AkSoundEngine.PostedEvents);
    }

    [Fact]
    public void TestWWiseParamSetsItsParameterEachFrame() {
        // The component's own write each frame is expected to win over an outside value: 10 set
        // between frames reads back as 50.
        new GameObject("Test").AddComponent<TestWWiseParam>().ParamName = "Test";
        Frames(1);
        AkSoundEngine.SetRTPCValue("Test", 10);
        Frames(1);
        Assert.Equal(50, AkSoundEngine.RTPCValues["Test"]);
    }
}
