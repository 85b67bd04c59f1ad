/*
 * Swaps a set of characters into replacement animations on each quick tap, either stepping through
 * the list in order or rolling a random entry per character, and later returns them to the
 * animation recorded at Start. Start snapshots each character's animator-enabled flag, current
 * animation and arm sprites into a parallel array. SetAnimation changes arm sprites when the arm
 * curve differs and marks the snapshot, so SetOriginalAnimation knows to put the old sprites back.
 * SetNextAnimation advances currentState (-1 means original), writes progress to currentValue and
 * raises onAnimationSwap after every swap.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class TriggerCharacterAnimation : TriggerBehaviour
{
    public Character[] characters;

    /// <summary>
    /// Parallel to characters by index and filled only by Start; it stays null when Start disables
    /// the component.
    /// </summary>
    private CharacterAnimationState[] originalCharacterState;

    public bool animationsAreASequence;
    public ReplacementAnimation[] animations;
    [FormerlySerializedAs("onTriggerForward")] public UnityEvent onAnimationSwap;

    public bool loop = true;

    /// <summary>
    /// -1 means the original animations are showing. In sequence mode 0..animations.Length-1 is the
    /// list index; in random mode only 0 occurs.
    /// </summary>
    private int currentState = -1;

    /// <summary>
    /// What to put back on one character; armsSwapped is set only by SetAnimation.
    /// </summary>
    private class CharacterAnimationState
    {
        public Character.CharacterAnimation animation = new Character.CharacterAnimation("Idle", Character.ArmCurve.Down);

        public Sprite leftArm;
        public Sprite rightArm;
        public bool armsSwapped;
        public bool animatorEnabled = true;
    }

    [Serializable]
    public class ReplacementAnimation
    {
        private bool animationFound;
        public string animationName = "None";
        private Character.ArmCurve _armCurve = Character.ArmCurve.Down;

        /// <summary>
        /// Looked up from animationName on first read and cached, so changing animationName
        /// afterwards leaves the cached curve in place.
        /// </summary>
        public Character.ArmCurve armCurve
        {
            get
            {
                if (!animationFound)
                {
                    _armCurve = Character.GetArmCurveForAnimationName(animationName);
                    animationFound = true;
                }
                return _armCurve;
            }
        }

        public Sprite[] replacementArms;
    }
    
    private void Start()
    {
        // Setup counts as invalid when the list is missing, empty or has any entry still named
        // "None"; the component then disables itself without taking snapshots.
        bool animations_NotSet = animations == null || animations.Length == 0;

        if (animations != null)
        {
            foreach (var replacementAnimation in animations)
            {
                if (replacementAnimation.animationName.Equals("None"))
                    animations_NotSet = true;
            }
        }

        if (animations_NotSet)
        {
            Debug.LogWarning("This character animation trigger hasn't been filled in properly.", gameObject);
            enabled = false;
            return;
        }

        originalCharacterState = new CharacterAnimationState[characters.Length];

        for (int i = 0; i < characters.Length; i++)
        {
            originalCharacterState[i] = new CharacterAnimationState();
            // Each character needs an Animator and arm renderers here, or this loop throws.
            originalCharacterState[i].animatorEnabled = characters[i].GetComponent<Animator>().enabled;
            originalCharacterState[i].animation = characters[i].currentAnimation;
            originalCharacterState[i].leftArm = characters[i].armL.sprite;
            originalCharacterState[i].rightArm = characters[i].armR.sprite;
        }
    }

    public override bool TriggerQuickTap()
    {
        // Without loop, random mode allows one swap away from the original, and sequence mode
        // stops at the last entry. Example: 3 animations in sequence give states 0, 1, 2, then
        // taps return false.
        if (!loop && ((!animationsAreASequence && currentState > -1) || (animationsAreASequence && currentState >= animations.Length - 1)))
            return false;

        SetNextAnimation();

        return true;
    }

    public void SetNextAnimation()
    {
        currentState++;

        if (animationsAreASequence)
        {
            // Passing the last entry wraps to -1, the original. With 3 animations currentValue
            // runs 1/3, 2/3, 1, then 0 on the restore.
            if (currentState >= animations.Length)
            {
                currentState = -1;
            }

            currentValue = (currentState + 1f) / animations.Length;
        }
        else
        {
            // Random mode toggles between -1 and 0: swap, restore, swap. currentValue is 1 on both
            // steps.
            if (currentState > 0)
            {
                currentState = -1;
            }

            currentValue = 1f;
        }

        if (currentState == -1)
        {
            SetOriginalAnimation();
        }
        else
        {
            SetAnimation(currentState);
        }

        onAnimationSwap.Invoke();
    }

    /// <summary>
    /// animationId is only used in sequence mode; random mode rerolls it per character, so
    /// characters can end up in different animations. Characters already in the target state are
    /// skipped.
    /// </summary>
    private void SetAnimation(int animationId)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (!animationsAreASequence)
            {
                animationId = UnityEngine.Random.Range(0, animations.Length);
            }

            if (characters[i].currentAnimation.stateName == animations[animationId].animationName)
            {
                continue;
            }

            // Arms change only when the curve differs. Both arms get one random sprite, then with
            // the given chance one side is rerolled, which may land on the same sprite.
            // replacementArms must not be empty here.
            if (characters[i].currentAnimation.armCurve != animations[animationId].armCurve)
            {
                originalCharacterState[i].armsSwapped = true;
                var sprite =
                    animations[animationId].replacementArms[
                        UnityEngine.Random.Range(0, animations[animationId].replacementArms.Length)];
                characters[i].armL.sprite = sprite;
                characters[i].armR.sprite = sprite;

                // Default chance, used when no CharacterRandomizer instance exists.
                float chanceForDifferentArmSprites = 0.3f;

                if (CharacterRandomizer.instance != null)
                {
                    chanceForDifferentArmSprites = CharacterRandomizer.instance.differentArmsChance;
                }
                
                if (UnityEngine.Random.value < chanceForDifferentArmSprites)
                {
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        characters[i].armL.sprite =
                            animations[animationId].replacementArms[
                                UnityEngine.Random.Range(0, animations[animationId].replacementArms.Length)];
                    }
                    else
                    {
                        characters[i].armR.sprite =
                            animations[animationId].replacementArms[
                                UnityEngine.Random.Range(0, animations[animationId].replacementArms.Length)];
                    }
                }

                // Stored so later curve comparisons and the restore see the new curve.
                characters[i].currentAnimation.armCurve = animations[animationId].armCurve;
            }

            // AlwaysAnimate keeps the swapped animation running when off-screen; the restore sets
            // CullCompletely.
            characters[i].animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            characters[i].PlayAnimation(animations[animationId].animationName);
            
        }
    }

    /// <summary>
    /// Also called from outside; resetting currentState makes the next SetNextAnimation start again
    /// from entry 0.
    /// </summary>
    public void SetOriginalAnimation()
    {
        currentState = -1;
        for (int i = 0; i < characters.Length; i++)
        {
            // Characters already back in their original state are left as they are.
            if (characters[i].currentAnimation.stateName == originalCharacterState[i].animation.stateName)
            {
                continue;
            }

            if (originalCharacterState[i].armsSwapped)
            {
                characters[i].currentAnimation.armCurve = originalCharacterState[i].animation.armCurve;
                characters[i].armL.sprite = originalCharacterState[i].leftArm;
                characters[i].armR.sprite = originalCharacterState[i].rightArm;
            }

            characters[i].animator.cullingMode = AnimatorCullingMode.CullCompletely;
            // A character whose Animator was disabled at Start gets DisableAnimator with the state
            // name instead of a replayed animation.
            if (originalCharacterState[i].animatorEnabled)
            {
                characters[i].PlayAnimation(originalCharacterState[i].animation);
            } else {
                characters[i].DisableAnimator(originalCharacterState[i].animation.stateName);
            }
        }
    }
}
