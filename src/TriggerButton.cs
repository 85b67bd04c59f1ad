using UnityEngine;
using UnityEngine.Events;
using MiniatureTools;

/// <summary>
/// Links trigger behaviour to unity events
/// </summary>
public class TriggerButton : TriggerBehaviour 
{
	public UnityEvent OnButtonPress;

	private float pressDownTime;
	private bool waitForCooldown;

	public bool invokeOnDown;
	public bool triggerWhileHolding;

	public bool hasCooldown;
	[HideWhenFalse("hasCooldown")]
	public float cooldown = 1f;

	public Sprite pressedSprite;
	private SpriteRenderer spriteRenderer;
	private Sprite unpressedSprite;

	public Vector2 pressDeltaForChildren = Vector2.zero;

	public Sound soundOnDown = new Sound("Click01", false);
	public Sound soundOnUp = new Sound("Click02", false);

	protected bool isHeld;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		
		if(spriteRenderer != null)
			unpressedSprite = spriteRenderer.sprite;
	}
	
	public override bool TriggerDown()
	{
		// While a delayed release is pending, new presses are refused so the visuals and events do
		// not stack.
		if(waitForCooldown)
			return false;

		isHeld = true;
		pressDownTime = Time.time;
		SetVisuals(true);

		// use this if activation should be immediate when pressing down on it
		if(invokeOnDown)
			OnButtonPress.Invoke();

		soundOnDown.PlayInWorld(transform.position);

		return true;
	}

	public override bool TriggerUp()
	{
		// other functions use trigger up to quickly remove state from behaviours, so
		// this ensures that this behaviour hasn't been triggered, but this one is just trying to set -1 value instantly
		// if cooldown behaviour is enabled, there are some considerations to make, see below
		if(!isHeld)
			return false;

		isHeld = false;

		// even when clicking the button really fast, wait out the cooldown before triggering anything and returning this value
		// at value 0, the level actor might return to 0 before the button is actually finished rendering the extended state,
		// which in a slowed down animation process would be noticable
		if(hasCooldown)
		{
			// An early release is deferred; Update finishes the release once the cooldown ends.
			if(Time.time < pressDownTime + cooldown)
			{
				waitForCooldown = true;
				return false;
			}
		}

		// trigger only passes on if cooldown is fully vanished
		if(!hasCooldown || (hasCooldown && Time.time >= pressDownTime + cooldown))
		{
			// this is called instead if the activation of a level ONLY happens after releasing the button
			if(!invokeOnDown)
				OnButtonPress.Invoke();

			SetVisuals(false);
			soundOnUp.PlayInWorld(transform.position);
		}

		return true;
	}
	
	private void Update()
	{
		// Fires on every frame while held, in addition to any down or up invoke.
		if(isHeld && triggerWhileHolding)
			OnButtonPress.Invoke();
		
		if(waitForCooldown && Time.time > pressDownTime + cooldown)
		{
			waitForCooldown = false;

			if(!invokeOnDown)
				OnButtonPress.Invoke();
			
			SetVisuals(false);
			soundOnUp.PlayInWorld(transform.position);
		}
	}

	void SetVisuals(bool pressed)
	{
		// basic sprite switching
		if(spriteRenderer != null && pressedSprite != null)
			spriteRenderer.sprite = pressed ? pressedSprite : unpressedSprite;

		// move all children up when pressed, down when unpressed
		if(pressDeltaForChildren != Vector2.zero)
		{
			// Children are moved by the delta and moved back on release, so presses and releases
			// must stay paired or children drift.
			for(int i = 0; i < transform.childCount; i++)
			{
				if(pressed)
					transform.GetChild(i).position += (Vector3)pressDeltaForChildren;
				else
					transform.GetChild(i).position -= (Vector3)pressDeltaForChildren;
			}
		}
	}

	public void CompleteCooldown()
	{
		// Puts the press time far enough back that any cooldown comparison counts as expired.
		pressDownTime = -cooldown;
	}
}
