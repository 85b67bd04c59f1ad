/*
 * Turns each frame's tap input into press, release and quick-tap calls on TriggerBehaviour
 * components hit by a ray from the main camera, reading a controller button at the cursor or the
 * touch and pointer state from Inp.ut. Update records a press through CheckTriggerDown, which
 * fills triggersOnDown and triggered, and a later release goes through CheckTriggerUp to the same
 * triggers. An input-type change or SetInteractable(false) forces that release early, with no
 * quick tap. A quick tap that triggers nothing plays a tap sound and one of five pooled smoke
 * animations at the tap's world position.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class InteractionManager : MonoBehaviour {

    /// <summary>
    /// Pairs one pooled smoke instance with its animator; StartAtPosition mirrors it horizontally
    /// when Random.value exceeds 0.5, then moves it and plays it.
    /// </summary>
    private class TapParticle {
        public Transform transform;
        public SpriteSwapAnimator animator;

        public void StartAtPosition(Vector3 position){
            if(Random.value>0.5f)
                transform.localScale = new Vector3(-1,1,1);

            transform.position = position;
            animator.Play();
        }
    }

    public static InteractionManager instance;

    public Sound tapSound = new Sound("Tap",true);
    public GameObject tapSmoke;
    /// <summary>
    /// The effects are reused in turn: tapParticleId names the next one and wraps from 4 back to 0,
    /// so a sixth effect restarts the first.
    /// </summary>
    private TapParticle[] tapParticles = new TapParticle[5];
    private int tapParticleId = 0;

    private bool canInteract = true;
    /// <summary>
    /// In controller mode this marks input as over UI until the next button release, so the press
    /// that reached UI does not also reach world triggers.
    /// </summary>
    private bool waitForUpAfterUiInteraction = false;
    /// <summary>
    /// Holds the triggers that were pressed and still await their release.
    /// </summary>
    private List<TriggerBehaviour> triggersOnDown = new List<TriggerBehaviour>();
    private RaycastHit2D[] hits = new RaycastHit2D[10];
    private int hitCount;
    /// <summary>
    /// Collects the triggers whose press, release or quick tap returned true during the current
    /// tap; an empty list is what lets the tap sound and smoke play.
    /// </summary>
    private List<TriggerBehaviour> triggered = new List<TriggerBehaviour>();

    private Player input;
    [System.NonSerialized]
    public float tapStartTime;
    /// <summary>
    /// A trigger that asked to be triggered alone; it gets no press or release, only a possible
    /// quick tap.
    /// </summary>
    private TriggerBehaviour forcedSingledOutTrigger;

	void Awake () {
        instance = this;

        for(int i=0; i<hits.Length; i++){
            hits[i] = new RaycastHit2D();
        }

        for(int i=0; i<tapParticles.Length; i++){
            tapParticles[i] = new TapParticle();
            tapParticles[i].transform = Instantiate(tapSmoke).transform;
            tapParticles[i].animator = tapParticles[i].transform.GetComponent<SpriteSwapAnimator>();
            tapParticles[i].animator.playing = false;
        }
        
        input = ReInput.players.GetPlayer(0);
        ApplicationManager.onInputTypeChange.AddListener(OnInputTypeChange);
	}

    void OnInputTypeChange(){
        if(triggersOnDown.Count>0)
            CheckTriggerUp(false);
    }

    public void SetInteractable(bool canInteract){
        this.canInteract = canInteract;
        if(!canInteract){
            CheckTriggerUp(false);
        }
    }

    void Update () {
        bool firstDown = false;
        bool firstUp = false;
        bool quickTap = false;
        bool pastQuickTap = false;
        bool isOverUI = false;
        Vector2 firstPosition = Vector2.zero;

        if(ApplicationManager.currentInputType == InputType.Controller){
            firstDown = input.GetButtonDown("Tap");
            firstUp = input.GetButtonUp("Tap");
            // For example, with a press at 2.0 s and a quickTapTime of 0.3 s, a release at 2.2 s
            // counts as a quick tap.
            quickTap = Time.time-tapStartTime<Inp.quickTapTime;
            pastQuickTap = input.GetButtonTimedPress("Tap",Inp.quickTapTime);

            firstPosition = ControllerCursor.position;

            if(waitForUpAfterUiInteraction) {
                isOverUI = true;
                if(firstUp){
                    waitForUpAfterUiInteraction = false;
                }
            }
        }else if(Inp.ut.any){
            firstDown = Inp.ut.firstDown;
            firstUp = Inp.ut.firstUp;
            quickTap = Inp.ut.firstQuickTap;
            pastQuickTap = Inp.ut.firstIsPastQuickTap;

            isOverUI = Inp.ut.isOverUI;

            firstPosition = Inp.ut.firstPosition;
        }

        // A new press clears both lists, but the release below runs even when interaction is off
        // or the input is over UI.
        if(canInteract && firstDown && !isOverUI){
            tapStartTime = Time.time;
            triggered.Clear();
            triggersOnDown.Clear();
            CheckTriggerDown(firstPosition);
        }

        if(firstUp){
            CheckTriggerUp(quickTap);
            if(quickTap && !isOverUI){
                MobileVibrate.Tap();

                if(triggered.Count == 0){
                    Vector3 worldPos = Inp.ut.To2DWorld(firstPosition,0);
                    SoundManager.PlaySound(tapSound,worldPos,true);
                    tapParticles[tapParticleId].StartAtPosition(worldPos);
                    tapParticleId++;
                    if(tapParticleId>tapParticles.Length-1)
                        tapParticleId=0;
                }
            }
        }
	}

    void CheckTriggerDown(Vector2 screenPosition){
        // Moves colliders to their current transforms so that objects moved this frame are hit
        // where they are drawn.
        Physics2D.SyncTransforms();
        // At most ten hits within a distance of 100 are kept; any further hits are ignored.
        hitCount = Physics2D.GetRayIntersectionNonAlloc(Camera.main.ScreenPointToRay(screenPosition), hits, 100);

        if(hitCount==0) return;

        for(int i=0; i<hitCount; i++){
            TriggerBehaviour[] componentsToScan = hits[i].transform.GetComponents<TriggerBehaviour>();
            foreach(TriggerBehaviour trigger in componentsToScan){
                if(!trigger.enabled || !trigger.RequirementsMet())
                    continue;

                // If several triggers ask for this, the last one scanned wins.
                if(trigger.ShouldBeOnlyObjectTriggered()){
                    forcedSingledOutTrigger = trigger;
                    continue;
                }

                if(trigger.TriggerDown())
                    triggered.Add(trigger);
                // It is added even when TriggerDown returned false, so that it still gets its
                // release.
                triggersOnDown.Add(trigger);
            }
        }
    }

    void CheckTriggerUp(bool quickTap){
        if(triggersOnDown.Count == 0 && forcedSingledOutTrigger == null) return;

        // Runs backwards so that RemoveAt does not shift entries not yet visited; a disabled
        // trigger is skipped and stays pending.
        for(int i=triggersOnDown.Count-1; i>=0; i--){
            if(triggersOnDown[i]==null){
                triggersOnDown.RemoveAt(i);
                // A destroyed trigger is dropped; the entries before it still get their release.
                continue;
            }
            if(!triggersOnDown[i].enabled) continue;

            if(triggersOnDown[i].TriggerUp())
                triggered.Add(triggersOnDown[i]);

            if(quickTap && triggersOnDown[i].TriggerQuickTap())
                triggered.Add(triggersOnDown[i]);

            triggersOnDown.RemoveAt(i);
        }

        if(forcedSingledOutTrigger != null){
            if(quickTap){
                bool otherOverlappingTrigger = false;
                // The quick tap goes to the singled-out trigger only when nothing on another
                // GameObject was triggered.
                for(int i=0; i<triggered.Count; i++){
                    if(triggered[i].gameObject != forcedSingledOutTrigger.gameObject){
                        otherOverlappingTrigger = true;
                        break;
                    }
                }
                if(!otherOverlappingTrigger && forcedSingledOutTrigger.TriggerQuickTap())
                    triggered.Add(forcedSingledOutTrigger);
            }

            forcedSingledOutTrigger = null;
        }
    }

    public void AvoidInputAfterUI(){
        waitForUpAfterUiInteraction = true;
    }
    void OnDestroy(){
        ApplicationManager.onInputTypeChange.RemoveListener(OnInputTypeChange);
    }
}
