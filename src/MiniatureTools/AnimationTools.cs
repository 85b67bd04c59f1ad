using UnityEngine;

namespace MiniatureTools
{
	public static class AnimationTools
	{
		/// <summary>
		/// Length in seconds of the animator's clip named like the state; 0 when it has none.
		/// </summary>
		public static float GetAnimationLength(Animator animator, string stateName)
		{
			AnimationClip clip = GetClip(animator, stateName);
			return clip != null ? clip.length : 0f;
		}

		/// <summary>
		/// Puts go in the pose of the clip at time seconds, through the go's animator playing that
		/// clip's state from that point.
		/// </summary>
		public static void SampleAnimation(GameObject go, Animator animator, string clipName, float time)
		{
			AnimationClip clip = GetClip(animator, clipName);
			if (clip == null)
				return;

			animator.Play(clipName, 0, clip.length > 0f ? time / clip.length : 0f);
		}

		static AnimationClip GetClip(Animator animator, string clipName)
		{
			foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
			{
				if (clip.name == clipName)
					return clip;
			}

			return null;
		}
	}
}
