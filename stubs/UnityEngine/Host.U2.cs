// Host surface of the Unity stand-in (not Unity's), rendering/animation part: animator controllers, random seed.
using System.Collections.Generic;
using UnityEngine;

namespace UnityHost
{
	public static partial class Host
	{
		// Gives the animator a controller whose states are these clips (name, length in seconds).
		public static void SetAnimatorClips(Animator animator, params (string name, float length)[] clips)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.name = animator.name;
			List<AnimationClip> list = new List<AnimationClip>();
			foreach ((string name, float length) c in clips)
			{
				AnimationClip clip = new AnimationClip();
				clip.name = c.name;
				clip.length = c.length;
				list.Add(clip);
			}
			controller.animationClips = list.ToArray();
			animator.runtimeAnimatorController = controller;
		}

		// The state the animator plays (null if none) and its normalized time (1 = one clip length played).
		public static (string state, float normalizedTime) GetAnimatorState(Animator animator)
		{
			AnimationClip c = animator.currentState;
			if (c == null) return (null, 0f);
			return (c.name, c.length > 0f ? animator.stateTime / c.length : 0f);
		}

		// A float parameter last set through Animator.SetFloat (0 if never set).
		public static float GetAnimatorFloat(Animator animator, string name)
		{
			float v;
			return animator.floats.TryGetValue(name, out v) ? v : 0f;
		}

		// Makes UnityEngine.Random repeat the same sequence.
		public static void SetRandomSeed(int seed) { UnityEngine.Random.InitState(seed); }

		// Clears the statics of this part; Host.Reset calls it.
		internal static void ResetU2()
		{
			UnityEngine.Random.InitState(System.Environment.TickCount);
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			Cursor.visible = true;
			Gizmos.color = Color.white;
		}
	}
}
