/*
 * Puts the Animator on this object into the named state during Awake; an empty name leaves the
 * Animator's default state.
 */
using UnityEngine;

public class PlayAnimatorState : MonoBehaviour
{
	public string animationState = string.Empty;

	void Awake()
	{
		if (animationState != string.Empty)
		{
			GetComponent<Animator>().Play(animationState);
		}
	}
}
