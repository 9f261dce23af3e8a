/*
 * PlayMaker action that replaces the shared stress with NewStress, clamped to 0–100, when its
 * state is entered, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Assets.Code;

namespace Assets.Code.FsmActions {
    public class SetStress : FsmStateAction {
        public FsmFloat NewStress = 0.0f;

        public override void OnEnter() {
            base.OnUpdate();

            Globals.SetStress(NewStress.Value);
            
            Finish();
        }
    }
}
