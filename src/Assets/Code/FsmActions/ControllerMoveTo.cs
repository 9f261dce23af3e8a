/*
 * PlayMaker MoveTowards variant that moves the object through its CharacterController instead of
 * setting the transform directly. Each update it steps toward the target position, capped by
 * maxSpeed, and raises finishEvent once the object is close enough.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions; 

namespace Assets.Code.FsmActions {
    public class ControllerMoveTo : MoveTowards {
        protected override void DoMoveTowards() {
            if (!UpdateTargetPos())
                return;
            
            // Negating position minus target gives the full vector from here to the target.
            Vector3 step = -(go.transform.position - targetPos);
            float curDist = step.magnitude;

            // We can only move as fast as maxSpeed. Limit if too fast.
            float maxDist = maxSpeed.Value * Time.deltaTime;

            // Example: maxSpeed 5 at a deltaTime of 0.02 allows 0.1 units, so a 3-unit gap closes
            // by only 0.1 this frame.
            if (curDist > maxDist)
                step = step.normalized * maxDist;

            var controller = go.GetComponentInChildren<CharacterController>();
            controller.Move(step);

            // curDist is measured before this frame's move, so the finish test uses the distance
            // at the start of the step.
            if (curDist < finishDistance.Value) {
                Fsm.Event(finishEvent);
                Finish();
            }
        }

    }
}
