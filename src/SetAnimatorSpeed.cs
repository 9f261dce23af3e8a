/*
 * Drives a character's animator from its motion and from shared stress. Each frame, when both a
 * controller and an animator are present, it derives speed from how far the transform moved since
 * the last frame. It also sets the grump and whine flags with a gap between their on and off
 * thresholds, copies a rotation from the parent, and mirrors the child's hand-holding flag.
 */
using System.Linq;
using UnityEngine;
using Assets.Code;

/// <summary>
/// Will ramp a velocity-driven speed parameter in an animator from the previous position
/// the object had.
/// </summary>
public class SetAnimatorSpeed : MonoBehaviour
{
    public Animator Target;
    public CharacterController Controller;
    public Animator Parent;
    public Animator Child;

    [Header("Grumping")]
    public string IsGrumpingParam = "IsGrumping";
    public float GrumpStartAbove = 70f;
    public float GrumpStopBelow = 60f;

    [Header("Whiny")]
    public string IsWhinyParam = "IsWhiny";
    public float WhinyStartAbove = 95f;
    public float WhinyStopBelow = 90f;

    [Header("Speed")]
    public string AnimatorParameter = "Speed";
    public float SpeedMultiplier = 1;

    protected const string IsHoldingHand = "IsHoldingHand";

    protected Vector3 _LastPosition;
    
    protected void Start() {
        // A missing inspector reference falls back to the first matching component on this object
        // or its children.
        if (!Target) {
            Target = gameObject.GetComponentInChildren<Animator>();
        }

        if (!Controller) {
            Controller = gameObject.GetComponentInChildren<CharacterController>();
        }

        // Seeding the last position here stops the first frame from measuring its distance from
        // the origin.
        _LastPosition = transform.position;
    }

    protected void Update() {
        if (Controller && Target) {
            Vector3 direction = transform.position - _LastPosition;
            // Example: moving 0.05 units in a 0.02 s frame with a multiplier of 1 gives a speed of
            // 2.5.
            float speed = direction.magnitude * SpeedMultiplier / Time.deltaTime;

            Target.SetFloat(AnimatorParameter, speed);
 
            _LastPosition = transform.position;

            // Grumping
            var stress = Globals.StressClamped.Value;

            var isGrumping = Target.GetBool(IsGrumpingParam);

            // By default the flag turns on only above 70 and off only below 60, so stress hovering
            // near one threshold does not make it flicker.
            if (isGrumping && stress < GrumpStopBelow) {
                Target.SetBool(IsGrumpingParam, false);
            }
            
            if (!isGrumping && stress > GrumpStartAbove) {
                Target.SetBool(IsGrumpingParam, true);
            }

            // Whining, with the same kind of gap (95 and 90).
            var isWhiny = Target.GetBool(IsWhinyParam);

            if (isWhiny && stress < WhinyStopBelow) {
                Target.SetBool(IsWhinyParam, false);
            }

            if (!isWhiny && stress > WhinyStartAbove) {
                Target.SetBool(IsWhinyParam, true);
            }

            if (Parent) {
                // Copies the local rotation of the Parent animator's own parent transform, not of
                // the animator's transform.
                transform.localRotation = Parent.transform.parent.localRotation;
            }
            
            if (Child) {
                // The child animator's IsHoldingHand flag is copied onto this animator every
                // frame.
                Target.SetBool(IsHoldingHand, Child.GetBool(IsHoldingHand));
            }
        }
    }
}
