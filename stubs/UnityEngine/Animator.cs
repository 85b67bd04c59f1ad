// Stand-in for Unity's Animator (the engine is not here): no curves; plays states named after the clips the host gives it (Host.SetAnimatorClips) and advances their time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public AnimatorCullingMode cullingMode = AnimatorCullingMode.AlwaysAnimate;

		[NonSerialized] internal AnimationClip currentState;
		[NonSerialized] internal float stateTime;
		[NonSerialized] internal Dictionary<string, float> floats = new Dictionary<string, float>();

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

		// normalizedTime negative infinity keeps a state that is already playing; otherwise the state starts there.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimationClip clip = FindClip(stateName);
			if (clip == null)
			{
				Debug.LogWarning("Animator.Play: state could not be found: " + stateName, this);
				return;
			}
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (clip == currentState) return;
				normalizedTime = 0f;
			}
			currentState = clip;
			stateTime = normalizedTime * clip.length;
		}

		public void SetFloat(string name, float value) { floats[name] = value; }

		AnimationClip FindClip(string stateName)
		{
			if (runtimeAnimatorController == null) return null;
			foreach (AnimationClip c in runtimeAnimatorController.animationClips)
				if (c.name == stateName) return c;
			return null;
		}

		void Update()
		{
			if (currentState != null) stateTime += Time.deltaTime * speed;
		}
	}
}
