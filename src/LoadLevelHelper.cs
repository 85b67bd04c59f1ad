using UnityEngine;

// used for level manager related loading logic
public class LoadLevelHelper : MonoBehaviour
{
	public float loadLevelDelay;

	public void LoadNextLevel()
	{
		if(LevelManager.instance)
			LevelManager.LoadNextLevel(loadLevelDelay);
		else
			Debug.Log("No LevelManager was found, so we can't load a level!");
	}

	public void FinishChallenge()
	{
		// don't call on subsequent loads of a level that is completed anyway
		if(SaveGame.HasLevelSessionData(LevelManager.CurrentLevel()) &&
			SaveGame.GetLevelChallengeCompleted(LevelManager.CurrentLevel()) == true)
			return;

		// Guards only the instance; ChallengeCompleted itself is static.
		if(LevelManager.instance)
			LevelManager.ChallengeCompleted();
		else
			Debug.Log("No LevelManager was found, so we can't finish this challenge!");
	}
}
