/*
 * PlayMaker action that raises stress by StressPerSecond scaled by frame time on every update
 * while its state is active. It never calls Finish itself.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Assets.Code;

namespace Assets.Code.FsmActions {
    public class RampStress : FsmStateAction {
        public FsmFloat StressPerSecond = 0.0f;

        public override void OnUpdate() {
            base.OnUpdate();

            Globals.IncrementStress(StressPerSecond.Value * Time.deltaTime);
        }
    }
}
