using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hidden target in a level. A quick tap finds it once; found state lives in the save (custom
/// targets keep theirs in CustomTargetInterface's data).
/// </summary>
public class Findable : TriggerBehaviour
{
	// stored by name in the save files, so members must keep their names
	public enum Set
	{
		One,
		Custom
	}

	/// <summary>
	/// The findables of LevelManager.targetSet in the current level. Custom targets are added by
	/// CustomTargetInterface; every findable leaves the list when destroyed.
	/// </summary>
	public static List<Findable> targets = new List<Findable>();

	public Set targetSet = Set.One;
	// an empty name plays nothing
	public Sound foundSound = new Sound(string.Empty);

	[System.NonSerialized]
	public bool isCustom;
	[System.NonSerialized]
	public TargetPreview interfacePreview;
	[System.NonSerialized]
	public Character character;

	private BoxCollider2D boxCollider;

	// the box collider offset, which is in local space
	public Vector3 localCenter
	{
		get
		{
			if(boxCollider == null)
				boxCollider = GetComponent<BoxCollider2D>();

			return boxCollider.offset;
		}
	}

	public bool wasFound
	{
		get
		{
			if(isCustom)
				return CustomTargetInterface.instance.GetFindableFound(this);
			return SaveGame.GetFindableFound(this);
		}
		set
		{
			if(isCustom)
				CustomTargetInterface.customFindables.Find(data => data.findable == this).found = value;
			else
				SaveGame.SetFindableFound(this, value);
		}
	}

	void Awake()
	{
		character = GetComponent<Character>();
		if(character != null)
			character.isFindable = true;

		// findables of another set are left out of this level's targets
		if(targetSet != LevelManager.targetSet)
			return;

		targets.Add(this);

		if(!SaveGame.HasFindableData(this))
			SaveGame.AddFindableData(this);
	}

	void OnDestroy()
	{
		targets.Remove(this);
	}

	public override bool TriggerQuickTap()
	{
		if(!targets.Contains(this) || wasFound)
			return false;

		// marked first, so the checks that follow count this one
		wasFound = true;

		// a custom target shows its feedback through its own interface and unlocks nothing
		if(isCustom)
		{
			CustomTargetInterface.instance.FindCustomTarget(this);
			return true;
		}

		FoundFeedback.Show(this);
		TargetsPanel.instance.FindTarget(this);
		LevelManager.TargetFound(this);

		return true;
	}

	// the localisation term of this target's "name" or "description", e.g. "Jungle/Monkey-name"
	public string GetLocalisationKey(string key)
	{
		return gameObject.scene.name + "/" + name + "-" + key;
	}

	public static bool LevelHasTargets()
	{
		return targets.Count > 0;
	}

	// more than half of the targets, e.g. 10 targets need 6
	public static int GetUnlockAmountForTargetCount(int targetCount)
	{
		return targetCount / 2 + 1;
	}

	/// <summary>
	/// How many more targets unlock the next level; 0 once enough are found. A level's
	/// LevelResources may set its own amount for its regular set.
	/// </summary>
	public static int TargetsLeftForUnlock()
	{
		int amount = GetUnlockAmountForTargetCount(targets.Count);
		if(LevelResources.instance != null && LevelResources.instance.overrideTargetsToBeFound && LevelManager.targetSet != Set.Custom)
			amount = LevelResources.instance.targetsToBeFound;

		foreach(Findable findable in targets)
		{
			if(findable.wasFound)
				amount--;
		}

		return Mathf.Max(0, amount);
	}

	public static bool HasFindableById(string id)
	{
		foreach(Findable findable in targets)
		{
			if(findable.name == id)
				return true;
		}
		return false;
	}
}
