/*
 * Scene startup component that wires the shared state to the slider, the two PlayMaker FSMs and
 * Wwise. Start connects the UI and FSM subscriptions first, then sets the starting stress from the
 * inspector, then attaches the audio listeners.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Assets.Code {
    public class Initializer : MonoBehaviour {
        [Header("Parameters")]
        [Range(0f, 100f)]
        public float Stress;

        [Header("UI Wiring")]
        public Slider StressSlider;
        public PlayMakerFSM GirlFsm;
        public PlayMakerFSM ParentFsm;

     	[Header("WWise")]
        public string StressRTPC = "Stress";

        protected void Start() {
            InitUI();
            InitParameters();
            InitAudio();
        }

        void InitUI() {
            // Moving the slider writes stress through Globals.SetStress, which clamps it; AddTo
            // ends the subscription when this object is destroyed.
            StressSlider.OnValueChangedAsObservable()
                .Subscribe(Globals.SetStress)
                .AddTo(this);

            // Keeps the slider in step with stress changed elsewhere, such as by FSM actions,
            // pushing only values that differ from the previous one.
            Globals.StressClamped
                .DistinctUntilChanged()
                .Subscribe(f => { StressSlider.value = f; });

            Globals.StressClamped
                .DistinctUntilChanged()
                .Subscribe(f => {
                	// Mirrors stress into the girl FSM's float variable "Stress" so its states can
                	// read it.
                	GirlFsm.FsmVariables.GetFsmFloat("Stress").Value = f;
            	});

            // Each selected verb's text is sent to both the girl and parent FSMs as an event name.
            Globals.VerbSelected.Subscribe(
                verb => {
                    GirlFsm.SendEvent(verb.Text);
                }
            );

            Globals.VerbSelected.Subscribe(
                verb => {
                    ParentFsm.SendEvent(verb.Text);
                }
            );
        }

        void InitParameters() {
            // Uses the inspector Stress value, limited to 0–100 by its Range attribute, as the
            // starting stress.
            Globals.SetStress(Stress);
        }

        void InitAudio() {
            Globals.StressClamped
                .Subscribe(f => {
                    // The Wwise RTPC named by StressRTPC follows every clamped stress value.
                    AkSoundEngine.SetRTPCValue(StressRTPC, f);
                })
                .AddTo(this);

            // Only verbs flagged IsAudioEvent are posted, using the verb text as the Wwise event
            // name on this object.
            Globals.VerbSelected
                .Where(verb => verb.IsAudioEvent)
                .Subscribe(verb => {
                    AkSoundEngine.PostEvent(verb.Text, gameObject);
                })
                .AddTo(this);
        }
    }
}
