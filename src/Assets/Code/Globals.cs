/*
 * Static hub shared across the scene. It holds a stress value kept within 0–100 with an observable
 * clamped view, and a subject that broadcasts each chosen menu verb to every subscriber.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using Assets.Code.UI;

namespace Assets.Code {
    public static class Globals {
        static ReactiveProperty<float> Stress = new FloatReactiveProperty();
        public static ReadOnlyReactiveProperty<float> StressClamped = 
            Stress.Select(f => Mathf.Clamp(f, 0, 100)).ToReadOnlyReactiveProperty();

        public static Subject<Verb> VerbSelected = new Subject<Verb>();

        public static void IncrementStress(float delta) {
            var new_value = Stress.Value + delta;
            SetStress(new_value);
        }

        /// <summary>
        /// Every write goes through here, so Stress never leaves 0–100; for example,
        /// IncrementStress(50) at 80 stores 100.
        /// </summary>
        public static void SetStress(float new_stress_value) {
            Stress.Value = Mathf.Clamp(new_stress_value, 0f, 100f);
        }
    }
}
