/*
 * Listens to menu verbs for the lifetime of this object and adjusts stress: "Praise" lowers it by
 * 30, "Scold" raises it by 50, and any other verb is ignored.
 */
using UnityEngine;
using UniRx;
using Assets.Code.UI;

namespace Assets.Code {
    public class ReactToWords : MonoBehaviour {
        protected void Start() {
            Globals.VerbSelected
                .Subscribe(HandleVerb)
                .AddTo(this);
        }

        protected void HandleVerb(Verb verb) {
            switch (verb.Text) {
                case "Praise":
                    Globals.IncrementStress(-30f);
                    break;
                case "Scold":
                    Globals.IncrementStress(50f);
                    break;
            }
        }
    }
}
