using UnityEngine;

/// <summary>
/// Per level settings: how many targets unlock the next level and whether the level shows an interface.
/// </summary>
public class LevelResources : MonoBehaviour
{
	public static LevelResources instance;

	// per level definition of amount of targets needed to be found to unlock the next one
	// no targets to find in a level? use 0
	public bool overrideTargetsToBeFound;
	/// <summary>
	/// With the override off, targetsToBeFound is not used.
	/// </summary>
	[HideWhenFalse("overrideTargetsToBeFound")]
	public int targetsToBeFound;

	// level has no progress panel
	public bool noInterface;

	void Awake()
	{
		// The newest level scene's instance replaces any earlier one; there is no
		// DontDestroyOnLoad here.
		instance = this;

		// With the override on, 0 is flagged as a mistake even though 0 means no targets.
		if(overrideTargetsToBeFound && targetsToBeFound <= 0)
			Debug.LogWarning("targetsToBeFound still needs to be set!", gameObject);
	}
}
