// Stand-in for the Wwise sound engine, not Wwise itself: it plays no sound, keeps the RTPC and state
// values and the posted events where a host can read them, and prints each post and each state change.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine {
    public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();
    public static readonly Dictionary<string, string> States = new Dictionary<string, string>();
    public static readonly List<string> PostedEvents = new List<string>();

    public static void SetRTPCValue(string name, float value) => RTPCValues[name] = value;

    public static void PostEvent(string eventName, GameObject gameObject) {
        PostedEvents.Add(eventName);
        Console.WriteLine($"Wwise event {eventName} on {gameObject.name}");
    }

    public static void SetState(string stateGroup, string state) {
        if (States.GetValueOrDefault(stateGroup) != state) {
            States[stateGroup] = state;
            Console.WriteLine($"Wwise state {stateGroup} = {state}");
        }
    }
}
