/*
 * Randomizes how characters look and move. On enable it gives each character a weighted random
 * animation or a frozen pose, then randomly swaps its head, body, arm and leg sprites. Awake
 * caches each swap's arm curve from the character table. RandomizeAllCharacters turns the swap
 * weights into cumulative thresholds, makes one roll per character, and compares that roll against
 * the thresholds. The animation is always settled before the parts are swapped, because the arm
 * sprites must match the arm curve of the current animation. The static instance points to the
 * most recently woken scene-wide randomizer; the selection subclass never sets it.
 */
using UnityEngine;

public class CharacterRandomizer : MonoBehaviour {
	public static CharacterRandomizer instance;

	[System.Serializable]
	public class AnimationSwap {
		/// <summary>
		/// These hold cumulative upper bounds rather than minimums. A roll at or below a swap's
		/// bound, and above the previous swap's bound, picks that swap. The second bound is
		/// computed only among swaps that share this swap's arm curve.
		/// </summary>
		[System.NonSerialized] public float distributedSwapMin;
		[System.NonSerialized] public float distributedSwapMinForArmCurve; // distribute swap chance also by arm curve.

		public string animationStateName = "LookLeft";
		[Range(0, 1)] public float swapWeight = 0.25f;
		[System.NonSerialized] public Character.ArmCurve armCurve = Character.ArmCurve.Down;
	}

	public AnimationSwap[] animationSwaps;
	[Range(0, 1)] public float noAnimationChance = 0.3f;

	public Sprite[] heads;
	public Sprite[] bodies;
	public Sprite[] armsCurvedUp;
	public Sprite[] armsCurvedDown;
	public Sprite[] legs;

	[Range(0, 1)] public float headSwapChance = 0.5f;
	[Range(0, 1)] public float bodySwapChance = 0.5f;
	[Range(0, 1)] public float armSwapChance = 0.5f;
	[Range(0, 1)] public float differentArmsChance = 0.2f;
	[Range(0, 1)] public float legSwapChance = 0.5f;
	[Range(0, 1)] public float differentLegsChance = 0.05f;

	protected Character[] characters;

	/// <summary>
	/// Arm curves are cached once here, so renaming a swap's state at runtime does not update its
	/// curve.
	/// </summary>
	private void Awake() {
		SetSingleton();
		FindCharacters();
		ValidateCharacters();

		for (int i = 0; i < animationSwaps.Length; i++) {
			animationSwaps[i].armCurve = Character.GetArmCurveForAnimationName(animationSwaps[i].animationStateName);
		}
	}

	/// <summary>
	/// Only warns about a second randomizer; the newest one still takes over instance.
	/// </summary>
	protected virtual void SetSingleton() {
		if (instance != null) {
			UnityEngine.Debug.LogWarning("A scene shouldn't have two CharacterRandomizers!");
		}

		instance = this;
	}

	protected virtual void FindCharacters() {
		characters = FindObjectsOfType<Character>();
	}

	protected virtual void ValidateCharacters() {
	}

	private void OnEnable() {
		RandomizeAllCharacters();
	}

	/// <summary>
	/// Debug shortcut, only active when the settings flag is set: Ctrl+G forces arm swaps, resets
	/// animated transforms on non-custom characters, and randomizes everything again.
	/// </summary>
	private void Update() {
		// Just for me.
		if (Sett.ings && Sett.ings.enableDebugShortkeys &&
			Input.GetKeyDown(KeyCode.G) && Input.GetKey(KeyCode.LeftControl)) {
			armSwapChance = 1f;
			foreach (Character c in characters) {
				if (!c.hasCustomAnimation) {
					c.ResetTransformations();
				}
			}
			RandomizeAllCharacters();
		}
	}

	/// <summary>
	/// Example: with noAnimationChance 0.3 and swaps weighted 0.25 and 0.75, the bounds are 0.3 +
	/// 0.25 × 0.7 = 0.475 and 0.475 + 0.75 × 0.7 = 1.0. A roll of 0.2 freezes the character, 0.4
	/// plays the first swap, and 0.9 plays the second.
	/// </summary>
	public void RandomizeAllCharacters() {
		if (animationSwaps.Length > 0) {
			// (re)distribute swap percentages.
			float totalWeight = 0;
			float totalWeight_UpCurve = 0;
			float totalWeight_DownCurve = 0;
			foreach (AnimationSwap swap in animationSwaps) {
				totalWeight += swap.swapWeight;

				if (swap.armCurve == Character.ArmCurve.Up) {
					totalWeight_UpCurve += swap.swapWeight;
				}
				else {
					totalWeight_DownCurve += swap.swapWeight;
				}
			}

			float distributedSwapMin = noAnimationChance;
			float distributedSwapMinForUpCurve = noAnimationChance;
			float distributedSwapMinForDownCurve = noAnimationChance;
			// note that its not fully distributed, but with a bit of no animation chance in between.
			// because this looks nicer.
			foreach (AnimationSwap swap in animationSwaps) {
				distributedSwapMin += (swap.swapWeight / totalWeight) * (1f-noAnimationChance);
				swap.distributedSwapMin = distributedSwapMin;

				if (swap.armCurve == Character.ArmCurve.Up) {
					distributedSwapMinForUpCurve += (swap.swapWeight / totalWeight_UpCurve) * (1-noAnimationChance);
					swap.distributedSwapMinForArmCurve = distributedSwapMinForUpCurve;
				}
				else {
					distributedSwapMinForDownCurve += (swap.swapWeight / totalWeight_DownCurve) * (1 - noAnimationChance);
					swap.distributedSwapMinForArmCurve = distributedSwapMinForDownCurve;
				}
			}
		}

		for (int i = 0; i < characters.Length; i++) {
			if (!characters[i].hasCustomAnimation) {
				float roll = UnityEngine.Random.value;
				// The same roll decides both whether to freeze and which swap to play, so the
				// swaps only ever see rolls above noAnimationChance. If the scene-wide randomizer
				// has no swaps, it freezes every character. A non-singleton randomizer with no
				// swaps leaves their animations unchanged.
				if (roll <= noAnimationChance || (instance == this && this.animationSwaps.Length == 0)) {
					characters[i].DisableAnimator(UnityEngine.Random.value > 0.5f ? "LookLeft" : "LookRight");
				}
				else {
					for (int j = 0; j < animationSwaps.Length; j++) {
						float minimum = animationSwaps[j].distributedSwapMin;

						// this character has custom visuals with specific arm curve. get another min.
						if (characters[i].hasCustomVisuals) {
							if (animationSwaps[j].armCurve != characters[i].customVisualsArmCurve) {
								continue;
							}
							else {
								minimum = animationSwaps[j].distributedSwapMinForArmCurve;
							}
						}

						if (roll <= minimum) {
							characters[i].PlayAnimation(animationSwaps[j].animationStateName);
							break;
						}
					}
				}
			}

			if (!characters[i].hasCustomVisuals) {
				RandomizeCharacterParts(characters[i]);
			}
		}
	}

	/// <summary>
	/// Each part is swapped independently with its own chance. Empty sprite arrays or a chance of
	/// zero skip that part.
	/// </summary>
	public void RandomizeCharacterParts(Character c) {
		if (heads.Length > 0 && headSwapChance > 0) {
			if (Random.value < headSwapChance) {
				c.head.sprite = heads[Random.Range(0, heads.Length)];
				// Picks a scale of 1 or -1 on X, so the chosen head faces either way with equal
				// odds.
				c.head.transform.localScale = new Vector3(Random.value > 0.5f ? 1 : -1, 1, 1);
			}
		}
		if (bodies.Length > 0 && bodySwapChance > 0) {
			if (Random.value < bodySwapChance) {
				c.body.sprite = bodies[Random.Range(0, bodies.Length)];
			}
		}
		if (armSwapChance > 0) {
			Character.ArmCurve requiredCurve = c.currentAnimation.armCurve;
			if ( (requiredCurve == Character.ArmCurve.Down && armsCurvedDown.Length > 0) ||
				(requiredCurve == Character.ArmCurve.Up && armsCurvedUp.Length > 0) ) {

				Sprite[] arms = requiredCurve == Character.ArmCurve.Down ? armsCurvedDown : armsCurvedUp;

				// Up-curved animations always get new arm sprites, even when the chance roll
				// fails. The only requirement is that armSwapChance is above zero.
				if (Random.value < armSwapChance || requiredCurve == Character.ArmCurve.Up) {
					int armIndex = Random.Range(0, arms.Length);
					Sprite arm = arms[armIndex];
					c.armL.sprite = arm;
					c.armR.sprite = arm;

					if (Random.value < differentArmsChance && arms.Length > 1) {
						int differentArm = armIndex;

						// Rerolls until it gets a different index. The length check above ensures
						// there is another index to find. Only one randomly chosen side receives
						// the odd sprite.
						while (differentArm == armIndex) {
							differentArm = Random.Range(0, arms.Length);
						}

						if (Random.value < 0.5f) {
							c.armL.sprite = arms[differentArm];
						}
						else {
							c.armR.sprite = arms[differentArm];
						}
					}
				}
			}
		}

		if (legs.Length > 0 && legSwapChance > 0) {
			if (Random.value < legSwapChance) {
				int legIndex = Random.Range(0, legs.Length);
				Sprite leg = legs[legIndex];
				c.legL.sprite = leg;
				c.legR.sprite = leg;

				if (Random.value < differentLegsChance && legs.Length > 1) {
					int differentLeg = legIndex;

					while (differentLeg == legIndex) {
						differentLeg = Random.Range(0, legs.Length);
					}

					if (Random.value < 0.5f) {
						c.legL.sprite = legs[differentLeg];
					}
					else {
						c.legR.sprite = legs[differentLeg];
					}
				}
			}
		}
	}

}
