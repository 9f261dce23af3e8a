/*
 * PlayMaker action that adds DeltaStress to the shared stress value once when its state is
 * entered, then finishes immediately.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Assets.Code;

namespace Assets.Code.FsmActions {
    public class AdjustStress : FsmStateAction {
        public FsmFloat DeltaStress = 0.0f;
        
        public override void OnEnter() {
            base.OnUpdate();

            Globals.IncrementStress(DeltaStress.Value);
            
            Finish();
        }
    }
}
