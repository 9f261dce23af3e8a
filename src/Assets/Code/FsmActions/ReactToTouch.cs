/*
 * PlayMaker action that listens for menu verbs only while its state is active. Entering the state
 * subscribes to Globals.VerbSelected, exiting disposes that subscription, and the handler raises
 * stress for two touch verbs.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UniRx;
using Assets.Code;
using Assets.Code.UI;

namespace Assets.Code.FsmActions {
    public class ReactToTouch : FsmStateAction {
        private System.IDisposable Subscription;

        public override void OnEnter() {
            Subscription = Globals.VerbSelected.Subscribe(OnVerb);
            base.OnEnter();
        }

        public override void OnExit() {
            base.OnExit();
            Subscription.Dispose();
            Subscription = null;
        }

        /// <summary>
        /// Matching uses the exact verb text: "Stroke" adds 10, "Squeeze" adds 20, and any other
        /// verb is ignored.
        /// </summary>
        protected void OnVerb(Verb verb) {
            switch (verb.Text) {
                case "Stroke":
                    Globals.IncrementStress(10);
                    break;
                case "Squeeze":
                    Globals.IncrementStress(20);
                    break;
            }
        }
    }
}
