/*
 * Defines a rigged sprite character whose Animator states come from a fixed table, where each
 * state is paired with the arm curve its arm sprites must have. Awake and OnEnable apply any
 * custom animation or custom arm curve from the inspector. After that, PlayAnimation and
 * DisableAnimator are the two ways the pose changes, and both record the chosen entry in
 * currentAnimation, which the randomizer later reads to pick matching arm sprites. Name lookups
 * ignore case and fall back to the first entry, "None". PlayAnimation treats "None" as a request
 * to freeze the character in a still pose.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using MiniatureTools;
using Random = UnityEngine.Random;

[SelectionBase]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SortingGroup))]
public class Character : MonoBehaviour {

	/// <summary>
	/// A custom animation makes DisableAnimator do nothing and makes the randomizer skip this
	/// character's animation. Custom visuals stop the randomizer from swapping body parts and limit
	/// its animation choice to swaps with a matching arm curve.
	/// </summary>
	public bool hasCustomVisuals = false;
	public bool hasCustomAnimation = false;
	[HideInInspector] public SpriteRenderer head;
	[HideInInspector] public SpriteRenderer body;
	[HideInInspector] public SpriteRenderer armL;
	[HideInInspector] public SpriteRenderer armR;
	[HideInInspector] public SpriteRenderer legL;
	[HideInInspector] public SpriteRenderer legR;
	[HideInInspector] public SortingGroup sortGroup = null;
	[HideInInspector] public Animator animator;
	[HideWhenFalse("hasCustomVisuals")] public ArmCurve customVisualsArmCurve = ArmCurve.Down;
	[HideWhenFalse("hasCustomAnimation")] public string customAnimationName = string.Empty;

	/// <summary>
	/// Starts as "None" with down-curved arms. The randomizer reads its armCurve when choosing arm
	/// sprites, so it must already hold the animation that will play before the parts are swapped.
	/// </summary>
	[NonSerialized] public CharacterAnimation currentAnimation = new CharacterAnimation("None", ArmCurve.Down);

	/// <summary>This character is a findable; findables play their animations at normal speed.</summary>
	[NonSerialized] public bool isFindable;

	/// <summary>
	/// Entry 0, "None", is the fallback for unknown names in both lookups. PlayAnimation refuses to
	/// play it and freezes the pose instead.
	/// </summary>
	public static readonly CharacterAnimation[] characterAnimations =
	{
		new CharacterAnimation("None", ArmCurve.Down),
		new CharacterAnimation("TransformReset", ArmCurve.Down),
		new CharacterAnimation("Idle", ArmCurve.Down),
		new CharacterAnimation("Sit", ArmCurve.Down),
		new CharacterAnimation("OneLeg", ArmCurve.Down),
		new CharacterAnimation("LieDown", ArmCurve.Down),
		new CharacterAnimation("LieDownLeft", ArmCurve.Down),
		new CharacterAnimation("Jump", ArmCurve.Up),
		new CharacterAnimation("Dance", ArmCurve.Up),
		new CharacterAnimation("LookLeft", ArmCurve.Down),
		new CharacterAnimation("LookRight", ArmCurve.Down),
		new CharacterAnimation("LookAround", ArmCurve.Down),
		new CharacterAnimation("Wave", ArmCurve.Up),
		new CharacterAnimation("WalkUp", ArmCurve.Down),
		new CharacterAnimation("WalkDown", ArmCurve.Down),
		new CharacterAnimation("WalkLeft", ArmCurve.Down),
		new CharacterAnimation("WalkRight", ArmCurve.Down),
		new CharacterAnimation("LookAround2", ArmCurve.Down),
		new CharacterAnimation("HandStand", ArmCurve.Up),
		new CharacterAnimation("RunInPlace", ArmCurve.Up),
		new CharacterAnimation("JumpWeird", ArmCurve.Down),
		new CharacterAnimation("Stretching", ArmCurve.Up),
		new CharacterAnimation("JumpingJacksUp", ArmCurve.Up),
		new CharacterAnimation("JumpingJacksDown", ArmCurve.Down),
		new CharacterAnimation("DanceLame", ArmCurve.Up),
		new CharacterAnimation("PullRope", ArmCurve.Down),
		new CharacterAnimation("SnowAngel", ArmCurve.Up),
		new CharacterAnimation("Skiing", ArmCurve.Up),
		new CharacterAnimation("SkiingUncontrollably", ArmCurve.Up),
		new CharacterAnimation("Snowboard", ArmCurve.Down),
		new CharacterAnimation("Sledge", ArmCurve.Up),
		new CharacterAnimation("SwimDown", ArmCurve.Down),
		new CharacterAnimation("SwimUp", ArmCurve.Down),
		new CharacterAnimation("KiteFlying", ArmCurve.Down),
		new CharacterAnimation("BombFall", ArmCurve.Down),
		new CharacterAnimation("ReadyToJump", ArmCurve.Down),
		new CharacterAnimation("LookDown", ArmCurve.Down),
		new CharacterAnimation("SwordFightingLeft", ArmCurve.Up),
		new CharacterAnimation("SwordFightingRight", ArmCurve.Up),
	};

	public enum ArmCurve
	{
		Up,
		Down,
	}

	[Serializable]
	public struct CharacterAnimation
	{
		public string stateName;
		public ArmCurve armCurve;

		public CharacterAnimation(string name, ArmCurve armCurve)
		{
			this.stateName = name;
			this.armCurve = armCurve;
		}
	}

	/// <summary>
	/// A custom animation replaces the whole entry, arm curve included. Otherwise custom visuals
	/// only override the arm curve and keep the "None" state name.
	/// </summary>
	private void Awake() {
		if (hasCustomAnimation) {
			currentAnimation = GetAnimationForName(customAnimationName);
		}
		else if (hasCustomVisuals) {
			currentAnimation.armCurve = customVisualsArmCurve;
		}
	}

	private void OnEnable() {
		if (hasCustomAnimation) {
			PlayAnimation(customAnimationName);
		}
	}

	/// <summary>
	/// Samples the given clip at time 0 so the character holds its first frame, then switches the
	/// Animator off. Characters with a custom animation keep animating.
	/// </summary>
	public void DisableAnimator(string resetAnimationClipName = "LookLeft") {
		if (hasCustomAnimation == true) {
			return;
		}

		if (animator == null) {
			animator = GetComponent<Animator>();
		}

		currentAnimation = GetAnimationForName(resetAnimationClipName);
		// The clip is sampled before the Animator is disabled, so the pose stays after the
		// Animator stops.
		MiniatureTools.AnimationTools.SampleAnimation(gameObject, animator, resetAnimationClipName, 0.0f);

		animator.enabled = false;
	}

	/// <summary>Resets all transformations (visually) used in animations,
	/// such as rotation and scaling.</summary>
	public void ResetTransformations() {
		if (animator == null) {
			animator = GetComponent<Animator>();
		}

		MiniatureTools.AnimationTools.SampleAnimation(gameObject, animator, "TransformReset", 0.0f);
	}

	public void PlayAnimation(string stateName) {
		PlayAnimation(GetAnimationForName(stateName), -1f);
	}

	public void PlayAnimation(string stateName, float normalizedTime = -1f) {
		PlayAnimation(GetAnimationForName(stateName), normalizedTime);
	}

	/// <summary>
	/// The Animator is enabled before the "None" check. For a character with a custom animation,
	/// DisableAnimator then returns early and the Animator stays on.
	/// </summary>
	public void PlayAnimation(CharacterAnimation anim, float normalizedTime = -1f) {
		if (animator == null) {
			animator = GetComponent<Animator>();
		}

		currentAnimation = anim;
		animator.enabled = true;

		// This is a prefix test, so any state name beginning with "none" in any case counts as
		// empty. Unknown names also land here, because GetAnimationForName resolves them to
		// "None".
		if (anim.stateName.StartsWith(characterAnimations[0].stateName, System.StringComparison.OrdinalIgnoreCase)) {
			UnityEngine.Debug.LogWarning("Tried to play an empty animation on " + this.gameObject.name, this.gameObject);
			DisableAnimator();
			return;
		}

		// Play the random animation state starting at a random normalized time, unless an exact time was given.
		// By not editing the layer, the animation state will be played.
		// https://docs.unity3d.com/ScriptReference/Animator.Play.html
		float playTime = normalizedTime != -1f ? normalizedTime : Random.value;
		// Don't randomize speed if character is findable.
		animator.speed = isFindable ? 1f : Random.Range(0.9f, 1.2f);
		// -1 means no exact time was given, so the state starts at a random point between 0 and 1
		// of its length. Passing 0.5 would start it halfway through. Layer -1 lets the Animator
		// find the state itself.
		animator.Play(currentAnimation.stateName, -1, playTime);
	}

	/// <summary>
	/// Scans the table in order with a case-insensitive match. For example, "idle" returns the
	/// "Idle" entry, and an unmatched name returns entry 0 without any warning.
	/// </summary>
	public static CharacterAnimation GetAnimationForName(string animationName) {
		for (int i = 0; i < characterAnimations.Length; i++) {
			if (characterAnimations[i].stateName.Equals(animationName, System.StringComparison.OrdinalIgnoreCase)) {
				return characterAnimations[i];
			}
		}

		return characterAnimations[0];
	}

	/// <summary>Searches for the given enumerator statename in the CharacterAnimations array
	/// and reutrn's its arm curve. If not found, return default value.</summary>
	public static ArmCurve GetArmCurveForAnimationName(string animationName) {
		for (int i = 0; i < characterAnimations.Length; i++) {
			if (characterAnimations[i].stateName.Equals(animationName, System.StringComparison.OrdinalIgnoreCase)) {
				return characterAnimations[i].armCurve;
			}
		}

		// Unlike GetAnimationForName, a miss here is logged, because it usually means a mistyped
		// swap name in the randomizer's inspector.
		Debug.LogWarning("Couldn't find a character animation named: " + animationName);
		return characterAnimations[0].armCurve;
	}
}
