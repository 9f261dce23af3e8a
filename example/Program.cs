// The start, doing the host's part: builds the scene from the game's classes on the stand-ins of
// stubs/, then plays one second (frames of 0.1 s) for each line of input and prints a status line.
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

// The UI, the reactions and a test parameter.
var prefab = new GameObject("MenuItem").AddComponent<MenuItem>();
prefab.TextUI = Child(prefab.gameObject, "Text").AddComponent<TextMeshProUGUI>();
// The status line reads the first entry of ShowWhenHighlighted to mark the highlighted item, so
// each list given here needs at least one element.
prefab.ShowWhenHighlighted = new List<RectTransform> { Child(prefab.gameObject, "Cursor").AddComponent<RectTransform>() };
prefab.ShowWhenNotHighlighted = new List<RectTransform> { Child(prefab.gameObject, "Plain").AddComponent<RectTransform>() };
var menu = new GameObject("Menu").AddComponent<Menu>();
menu.MenuItemPrefab = prefab;
// Index 0 and 1, Praise and Scold, are the audio verbs; Stroke, Squeeze and Hug are not.
menu.MenuVerbs = new[] { "Praise", "Scold", "Stroke", "Squeeze", "Hug" }
    .Select((text, i) => new Verb { Text = text, IsAudioEvent = i < 2 }).ToList();
var slider = new GameObject("StressSlider").AddComponent<Slider>();
var sign = new GameObject("WarningSign");
// The sign is only a target that the warning shows or hides; the status line prints its
// activeSelf.
new GameObject("Warning").AddComponent<ShowIffStressDeltaHigh>().Targets = new List<GameObject> { sign };
new GameObject("Words").AddComponent<ReactToWords>();
new GameObject("Test").AddComponent<TestWWiseParam>().ParamName = "TestParam";

// The Girl walks the path until she arrives, then her stress is set.
var girl = new GameObject("Girl") { tag = "Girl" };
girl.AddComponent<CharacterController>();
var girlAnimator = girl.AddComponent<Animator>();
// The flag starts on the Girl's animator, which the Parent's SetAnimatorSpeed is given as its
// Child below; the status line reports IsHoldingHand from the Parent's model animator.
girlAnimator.SetBool("IsHoldingHand", true);
var girlFsm = girl.AddComponent<PlayMakerFSM>();
var path = girl.AddComponent<MyPath>();
// MyPath writes the node to aim at into this FSM's TargetNode variable.
path.Fsm = girlFsm;
// Five nodes on the ground plane; the last, (12, 0, 9), is also where the End trigger is placed.
path.Nodes = new[] { new Vector3(0, 0, 3), new Vector3(3, 0, 4), new Vector3(4, 0, 8),
    new Vector3(8, 0, 9), new Vector3(12, 0, 9) }
    .Select(p => new GameObject("Node") { transform = { position = p } }.transform).ToList();
// Walking is added first, so it is the state the Girl's FSM enters on its first frame.
// GetFsmGameObject hands back the same TargetNode object on every call, so this action sees each
// node that MyPath stores; its Arrived event leads to SetStress.
girlFsm.Fsm.AddState("Walking", new ControllerMoveTo {
    targetGameObject = girlFsm.FsmVariables.GetFsmGameObject("TargetNode"),
    maxSpeed = 1f, finishDistance = 0.5f, finishEvent = new FsmEvent("Arrived"),
}, new RampStress { StressPerSecond = 2f }, new ReactToTouch());
girlFsm.Fsm.AddState("SetStress", new SetStress { NewStress = 10f });
girlFsm.Fsm.AddTransition("Walking", "Arrived", "SetStress");

// The Parent follows her; its root is turned, and its model is animated.
var parent = new GameObject("Parent") { transform = { position = new Vector3(0, 0, -1), localRotation = new Quaternion { y = 0.39f, w = 0.92f } } };
parent.AddComponent<CharacterController>();
var model = Child(parent, "Model");
var parentAnimator = model.AddComponent<Animator>();
var footsteps = model.AddComponent<AudioCharacterController>();
parent.AddComponent<SetAnimatorSpeed>().Child = girlAnimator;
girl.AddComponent<SetAnimatorSpeed>().Parent = parentAnimator;
var parentFsm = parent.AddComponent<PlayMakerFSM>();
// Hug is Follow's only transition, so nothing else, not even FINISHED, takes the Parent out of
// Follow.
parentFsm.Fsm.AddState("Follow", new ControllerMoveTo { targetGameObject = new FsmGameObject { Value = girl }, maxSpeed = 1f, finishDistance = 0f });
parentFsm.Fsm.AddState("AdjustStress", new AdjustStress { DeltaStress = -15f });
parentFsm.Fsm.AddTransition("Follow", "Hug", "AdjustStress");
// AdjustStress returns to Follow on FINISHED, which Fsm.Run raises only once every action of that
// state has called Finish.
parentFsm.Fsm.AddTransition("AdjustStress", Fsm.Finished, "Follow");

// The Initializer gets the starting stress of 20, the slider that mirrors stress and the two FSMs
// that verbs are passed to.
var initializer = new GameObject("Initializer").AddComponent<Initializer>();
(initializer.Stress, initializer.StressSlider, initializer.GirlFsm, initializer.ParentFsm) = (20f, slider, girlFsm, parentFsm);

// The end: a trigger volume around the last node.
var end = new GameObject("End") { transform = { position = path.Nodes.Last().position } };
// BoxCollider.Contains compares strictly with half the size, so the Girl must come within 0.4 of
// the node on x and z. A load starts only on the Move that carries her from outside the box to
// inside it.
end.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
end.AddComponent<LoadLevelTrigger>();

// Only these three words act as keys; a status line is printed even for a line with none.
var keys = new Dictionary<string, KeyCode> { ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["enter"] = KeyCode.Return };
float footstepTime = 0;
string line;
// Input ends at the end of the stream or once a scene has loaded, whichever comes first.
while (SceneManager.LoadedScene == null && (line = Console.ReadLine()) != null) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    foreach (var word in words.Where(word => !keys.ContainsKey(word))) {
        Console.WriteLine($"unknown key '{word}' ignored; keys are up, down and enter");
    }
    // Ten frames of 0.1 s make the second played per line; the check also stops mid-second once a
    // load has taken effect at the start of a frame.
    for (int frame = 0; frame < 10 && SceneManager.LoadedScene == null; frame++) {
        // Keys are given on the first frame only, as GetKeyDown sees just the current frame's
        // keys. A word given twice, as in "down down", still counts as one press, since GetKeyDown
        // only checks that the key is present.
        Engine.Frame(0.1f, frame == 0 ? words.Where(keys.ContainsKey).Select(word => keys[word]).ToArray() : new KeyCode[0]);
        // As the Parent's animator controller and its walking clip's events would.
        var walking = parentAnimator.GetFloat("Speed") > 0.1f;
        // Playing the state each frame keeps the animator's current state in step with Speed,
        // which AudioCharacterController turns into the MovementType Wwise state.
        parentAnimator.Play(walking ? "Walking" : "Stopped");
        // Walking time grows by 0.1 per frame and resets to 0 when stopped. After five walking
        // frames it reaches about 0.5, past 0.45, so a footstep plays every half second of walking
        // and the count restarts.
        footstepTime = walking ? footstepTime + 0.1f : 0;
        if (footstepTime > 0.45f) {
            footsteps.FootstepPlay();
            footstepTime = 0;
        }
    }
    // Menu items are read back from the menu's children; the highlighted one is shown in brackets.
    var items = Enumerable.Range(0, menu.transform.childCount).Select(i => menu.transform.GetChild(i).GetComponent<MenuItem>())
        .Select(item => item.ShowWhenHighlighted[0].gameObject.activeSelf ? $"[{item.TextUI.text}]" : item.TextUI.text);
    // Each line shows the clamped stress, the slider, every Wwise parameter set so far, then the
    // menu, the warning and both characters' state.
    Console.WriteLine($"t={Time.time:F1} stress={Globals.StressClamped.Value:F1} slider={slider.value:F1} RTPC "
        + string.Join(" ", AkSoundEngine.RTPCValues.Select(p => $"{p.Key}={p.Value:F1}"))
        + $" | menu {string.Join(" ", items)} | warning {(sign.activeSelf ? "SHOWN" : "hidden")}"
        + $" | Girl {girl.transform.position} rot {girl.transform.localRotation} {girlFsm.ActiveStateName}"
        + $" Speed={girlAnimator.GetFloat("Speed"):F2} IsGrumping={girlAnimator.GetBool("IsGrumping")} IsWhiny={girlAnimator.GetBool("IsWhiny")}"
        + $" | Parent {parentFsm.ActiveStateName} IsHoldingHand={parentAnimator.GetBool("IsHoldingHand")}");
}
// True only when a scene load ended the loop; when input ends with no load, nothing more is
// printed.
if (SceneManager.LoadedScene != null) {
    Console.WriteLine($"Loaded scene {SceneManager.LoadedScene}");
}

// Makes a named GameObject under the given parent in the hierarchy.
static GameObject Child(GameObject parent, string name) {
    var child = new GameObject(name);
    child.transform.SetParent(parent.transform);
    return child;
}
