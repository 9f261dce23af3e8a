/*
 * A single menu entry that holds a Verb, shows the verb's text, and switches between two groups of
 * objects according to whether the entry is highlighted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Code.UI {
    public class MenuItem : MonoBehaviour {
        bool _IsHighlighted = false;
        public List<RectTransform> ShowWhenHighlighted;
        public List<RectTransform> ShowWhenNotHighlighted;
        public TextMeshProUGUI TextUI;
        
        string _Text;
        Verb _Verb;

        protected void Start() {
            // Toggling twice makes the setter see a real change each time, so both groups are
            // shown or hidden to match the starting unhighlighted state.
            IsHighlighted = !IsHighlighted;
            IsHighlighted = !IsHighlighted;
        }

        public bool IsHighlighted {
            get { return _IsHighlighted; }
            set {
                // Visibility is applied only when the value changes, so setting the same value
                // again does nothing.
                if (value != _IsHighlighted) {
                    _IsHighlighted = value;

                    foreach (var item in ShowWhenHighlighted) {
                        item.gameObject.SetActive(_IsHighlighted);
                    }

                    foreach (var item in ShowWhenNotHighlighted) {
                        item.gameObject.SetActive(!_IsHighlighted);
                    }
                }
            }
        }

        public Verb Verb {
            get { return _Verb; }
            set {
                // The label text is replaced every time a verb is assigned.
                _Verb = value;
                TextUI.text = value.Text;
            }
        }
    }
}
