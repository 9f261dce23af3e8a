/*
 * Keyboard-driven verb menu. Each frame Update makes the number of child items match MenuVerbs,
 * assigns each child its verb by position, and then handles cursor input. The highlight is stored
 * on the MenuItem children and found by scanning them; the arrow keys move it, and Return
 * broadcasts the highlighted item's verb through Globals.VerbSelected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

namespace Assets.Code.UI {
    public class Menu : MonoBehaviour {
        public MenuItem MenuItemPrefab;
        public List<Verb> MenuVerbs = new List<Verb>();

        protected void Update() {
            // Creates children from the prefab and parents them here until the count matches.
            while (transform.childCount < MenuVerbs.Count) {
                var item = Instantiate(MenuItemPrefab);
                item.transform.SetParent(transform);
            }

            while (transform.childCount > MenuVerbs.Count) {
                // Detaching the child first is required because Destroy is deferred until the end
                // of the frame; without it childCount would not drop and this loop would never
                // end.
                var firstChild = transform.GetChild(0);
                firstChild.SetParent(null);
                Destroy(firstChild.gameObject);
            }

            for (int i = 0; i < MenuVerbs.Count; i++) {
                var verb = MenuVerbs[i];

                // Reassigned every frame, which also rewrites each item's label.
                transform.GetChild(i).GetComponentInChildren<MenuItem>()
                    .Verb = verb;
            }

            UpdateCursor();
        }

        MenuItem GetMenuItem(int i) {
            if (i < 0)
                return null;

            if (i >= transform.childCount)
                return null;

            return transform.GetChild(i).GetComponent<MenuItem>();
        }

        IEnumerable<MenuItem> EnumerateMenuItems() {
            for (int i = 0; i < transform.childCount; i++) {
                yield return GetMenuItem(i);
            }
        }

        /// <summary>
        /// Returns the index of the first highlighted child, or -1 when none is highlighted.
        /// </summary>
        int GetHighlightedIndex() {
            for (int i = 0; i < transform.childCount; i++) {
                var item = GetMenuItem(i);
                if (item.IsHighlighted)
                    return i;
            }

            return -1;
        }

        void UpdateCursor() {
            if (transform.childCount < 1)
                return;

            // With nothing highlighted the index is -1, so Down highlights item 0, while Up
            // targets -2, finds no item and does nothing.
            var index = GetHighlightedIndex();

            // On the last item, Down clears its highlight and the out-of-range index is ignored,
            // so nothing is left highlighted.
            if (Input.GetKeyDown(KeyCode.DownArrow)) {
                SetHighlight(index, false);
                SetHighlight(index + 1, true);
            }

            if (Input.GetKeyDown(KeyCode.UpArrow)) {
                SetHighlight(index, false);
                SetHighlight(index - 1, true);
            }

            // Return does nothing when no item is highlighted, because GetMenuItem(-1) returns
            // null.
            if (Input.GetKeyDown(KeyCode.Return)) {
                var item = GetMenuItem(index);
                if (item) {
                    Globals.VerbSelected.OnNext(item.Verb);
                }
            }
        }

        void SetHighlight(int index, bool val) {
            var item = GetMenuItem(index);
            if (item) {
                item.IsHighlighted = val;
            }
        }
    }
}
