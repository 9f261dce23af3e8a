/*
 * Sets the Wwise RTPC named ParamName to ParamValue every frame, so changes made in the inspector
 * take effect live.
 */
using UnityEngine;

namespace Assets.Code {
    public class TestWWiseParam : MonoBehaviour {
        public string ParamName;
        public float ParamValue = 50.0f;

        protected void Update() {
            AkSoundEngine.SetRTPCValue(ParamName, ParamValue);
        }
    }
}
