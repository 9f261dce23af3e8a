/*
 * Reports this character's movement to Wwise. Each frame, a base-layer animator state named
 * Walking, Running or Stopped becomes the MovementType state, and FootstepPlay posts a footstep
 * event on this object.
 */
using UnityEngine;

public class AudioCharacterController : MonoBehaviour
{
	private Animator m_Animator;

	private void Start()
	{
		m_Animator = GetComponent<Animator>();
	}

	private void Update()
	{
		string[] stateNames = {"Walking", "Running", "Stopped"};

		if(m_Animator.GetCurrentAnimatorStateInfo(0).length > 0) {
			AnimatorStateInfo state = m_Animator.GetCurrentAnimatorStateInfo(0);
			foreach(string stateName in stateNames) {
				if(state.IsName(stateName)) {
					AkSoundEngine.SetState("MovementType", stateName);
				}
			}
		}
	}

	public void FootstepPlay()
	{
		AkSoundEngine.PostEvent("ParentFootstep", this.gameObject);
	}
}
