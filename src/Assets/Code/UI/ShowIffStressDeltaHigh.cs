/*
 * Shows the target objects while stress is rising quickly. Each late update compares stress with
 * last frame's value and keeps the targets visible for Duration seconds after the rise rate last
 * reached StressPerSecond.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.UI {
    public class ShowIffStressDeltaHigh : MonoBehaviour {
        public List<GameObject> Targets;
        public float StressPerSecond = 10f;
        public float Duration = 1f;

        /// <summary>
        /// Starting at the maximum means the first frame can never read as a rise.
        /// </summary>
        protected float LastStress = 100f;
        protected float Timeout;

        protected void LateUpdate() {
            var stress_delta = Globals.StressClamped.Value - LastStress;
            // Example: a rise from 40 to 41 in 0.05 s is 20 per second, above the default of 10;
            // falling stress gives a negative rate and never triggers display.
            var stress_change_rate = stress_delta / Time.deltaTime;
            var show = stress_change_rate >= StressPerSecond;

            if (show) {
                Timeout = Time.time + Duration;
            } else {
                if (Time.time < Timeout) {
                    show = true;
                }
            }

            foreach (var target in Targets) {
                target.SetActive(show);
            }

            LastStress = Globals.StressClamped.Value;
        }
    }
}
