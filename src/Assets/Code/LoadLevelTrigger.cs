/*
 * Trigger volume that loads the scene named LevelName when a collider whose object has the tag in
 * Tag enters it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code {
    public class LoadLevelTrigger : MonoBehaviour {
        public string LevelName = "EndGameSplash";
        public string Tag = "Girl";

        protected void OnTriggerEnter(Collider coll) {
            if (coll.gameObject.tag == Tag) {
                SceneManager.LoadScene(LevelName);
            }
        }
    }
}
