using UnityEngine;

/// <summary>
/// Empty behaviour; Start and Update do nothing.
/// </summary>
public class FootstepCue : MonoBehaviour
{
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
