using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Objects that need interaction derive from this, not ValueBehaviour itself
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]
public abstract class TriggerBehaviour : ValueBehaviour
{
	// [RUNTIME ONLY MODIFY] another layer of restrictions to whether the link to the interaction
	// of this script is legit. if this is an empty list or null, this trigger is regarded as
	// interactable by anyone (or, in contrast, interactable by a predefined list (bitflags would be baseline) if that list
	// already contained entries).
	[System.NonSerialized]
	public List<InteractionRequirement> requirements = new List<InteractionRequirement>();

	/// <summary>
	/// An empty list means anyone may interact; otherwise every remaining requirement must be met.
	/// </summary>
	public bool RequirementsMet()
	{
		// no requirement checking is done here - it's up to the trigger behaviour logic!
		if(requirements.Count == 0)
			return true;

		bool met = true;

		// Iterates backwards so RemoveAt does not skip the entry after a removed one.
		for(int i = requirements.Count - 1; i >= 0; i--)
		{
			// check for any objects that may have been destroyed after trigger linking occurs without the behaviour notifying this script!
			if(requirements[i] == null)
			{
				// cleanup
				requirements.RemoveAt(i);
				// A destroyed requirement is dropped and no longer counts against the trigger.
				continue;
			}

			// is requirement met?
			if(!requirements[i].IsMet())
			{
				met = false;
				// Stops at the first unmet requirement, so later destroyed entries stay until a
				// later check.
				break;				
			}
		}

		return met;
	}

	// turn this UP!
	// - call this when first dragged, in order to continue following something as it is dragged (usually with 'untriggered' - see below)
	public virtual bool TriggerUp()
	{
		return false;
	}

	// should only be called when mouse is held and not interacted with while prior to triggering another script, this is started first!
	public virtual bool TriggerDown()
	{
		return false;
	}

	// this trigger function indicated just a press & release - basically a one time event, which is the only kind of trigger which should be used by the level ender trigger and such
	public virtual bool TriggerQuickTap()
	{
		return false;
	}

	// DOWN! straight forward unclicking of a trigger that was previously added to the queue
	// 'held' versions need dragging code - if not existent upon untriggering, dragging will just stop and stay in 'held' mode with no motor recoil
	public virtual bool Untrigger()
	{
		return false;
	}

	public void SimulateTriggerUp()
	{
		TriggerUp();
	}
	
	public void SimulateTriggerDown()
	{
		TriggerDown();
	}
	
	public void SimulateTriggerQuickTap()
	{
		TriggerQuickTap();
	}

	// enable script by scheduling enablement for after all
	public void EnableAfterUpdate()
	{
		// Invoke with delay 0 runs later rather than inside the current call, so the enabled state
		// does not change mid-update.
		Invoke("DoEnable", 0f);
	}

	// disable script by scheduling disablement for after all
	public void DisableAfterUpdate()
	{
		Invoke("DoDisable", 0f);		
	}

	void DoEnable()
	{
		enabled = true;
	}

	void DoDisable()
	{
		enabled = false;
	}

	// should a level send a value only to itself?
	// checked upon execution of triggering of level starters or actors
	public virtual bool ShouldBeOnlyObjectTriggered()
	{
		// Default is false; subclasses override to limit triggering to this object.
		return false;
	}
}
