/*
 * Moves a target index along an ordered list of node transforms. Each frame it writes the current
 * node into the FSM's "TargetNode" variable and advances to the next node once this object is
 * close enough horizontally.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code {
    public class MyPath : MonoBehaviour {
        public List<Transform> Nodes;
        public int StartNode;
        public PlayMakerFSM Fsm;
        public float NextNodeDistance = 1f;

        protected void Update() {
            var newTargetNode = Nodes[StartNode].gameObject;
            Fsm.FsmVariables.GetFsmGameObject("TargetNode").Value = newTargetNode;

            Vector3 targetPosition = newTargetNode.transform.position;
            // Flattening the target to this object's height makes the distance horizontal, so a
            // difference in node height never prevents advancing.
            targetPosition.y = transform.position.y; // Only compare XZ
            
            // Advancing stops at the last node: with 4 nodes the index rises only to 3, and that
            // node stays the target.
            if (Vector3.Distance(targetPosition, transform.position) < NextNodeDistance && StartNode < Nodes.Count - 1) {
                StartNode++;
            }
        }
        
        /// <summary>
        /// Returns the horizontal direction from the current node to the next one, or zero at the
        /// last node.
        /// </summary>
        Vector3 GetTravelDirection() {
            if (StartNode < Nodes.Count - 1) {
                Vector3 dir = Nodes[StartNode + 1].position - Nodes[StartNode].position;
                dir.y = 0;
                return dir.normalized;
            }
            
            return Vector3.zero;
        }
    }
}
