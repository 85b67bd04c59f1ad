/*
 * Holds player progress in memory and persists it as three JSON files under
 * Application.persistentDataPath: findables found per level and set, per-level session state, and
 * achievements waiting to be unlocked. A lazily built static instance loads every file on first
 * use. Any container that Load returns null for is replaced with an empty one, and the findable
 * and session files are then written back. Static setters change only memory; disk is written by
 * SaveAllData, SaveAchievementData, ClearAllData(true), a dirty VerifyFindables and the merge
 * path. Paths that threw while reading go into unreadFiles and are skipped by Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveGame {
	static SaveGame _instance;

	/// <summary>
	/// Progress for one level, looked up by its level name in LevelSessionDataContainer.GetData.
	/// </summary>
	[System.Serializable]
	public class LevelSessionData {
		public string level = "undefined";
		/// <summary>
		/// Defaults to (0, 0, -10); ResetLevel leaves the position alone and only zeroes the
		/// orthographic size.
		/// </summary>
		public Vector3 cameraPosition = Vector3.back * 10;
		public float cameraOrthographicSize;
		public bool unlocked, visited, challengeCompleted;
		/// <summary>
		/// These are parallel arrays: the value at index i belongs to the set name at index i,
		/// stored as Findable.Set.ToString(). SetEnoughFound grows both by one at a time, so their
		/// lengths stay equal.
		/// </summary>
		public string[] enoughFoundSetName = new string[] {};
		public bool[] enoughFoundSetValue = new bool[] {};
		public float timeSpent;
		/// <summary>
		/// VerifyFindables reads this flag and then marks every saved findable of this level found,
		/// whatever its set; ForceAllFoundInLevel sets it.
		/// </summary>
		public bool forceAllFound;

		public LevelSessionData() {
		}

		public LevelSessionData(string level) {
			this.level = level;
		}

		public LevelSessionData(string level, Vector3 cameraPosition, float cameraOrthographicSize) {
			this.level = level;
			this.cameraPosition = cameraPosition;
			this.cameraOrthographicSize = cameraOrthographicSize;
		}

		/// <summary>
		/// A set with no entry reads as false, so a missing entry and an explicit false look the
		/// same to callers.
		/// </summary>
		public bool GetEnoughFound(Findable.Set set) {
			int i = Array.IndexOf(enoughFoundSetName, set.ToString());
			if (i != -1) {
				return enoughFoundSetValue[i];
			}

			return false;
		}

		public void SetEnoughFound(Findable.Set set, bool enoughFound) {
			int i = Array.IndexOf(enoughFoundSetName, set.ToString());
			// Example: with both arrays empty, SetEnoughFound(One, true) finds no index, copies
			// into new arrays of length 1, takes i = 0, writes "One" there and stores true at
			// index 0. An existing name is overwritten in place without growing the arrays.
			if (i == -1) {
				// Append new entries:
				string[] _names = new string[enoughFoundSetName.Length + 1];
				bool[] _values = new bool[enoughFoundSetValue.Length + 1];
				for (int _i = 0; _i < enoughFoundSetName.Length; _i++) {
					_names[_i] = enoughFoundSetName[_i];
					_values[_i] = enoughFoundSetValue[_i];
				}
				enoughFoundSetName = _names;
				enoughFoundSetValue = _values;
				i = enoughFoundSetName.Length - 1;
				enoughFoundSetName[i] = set.ToString();
			}
			enoughFoundSetValue[i] = enoughFound;
		}
	}

	/// <summary>
	/// Top-level session record: last-level and last-set info, a reset timestamp, and one
	/// LevelSessionData per level in an array that grows by one per added level.
	/// </summary>
	[System.Serializable]
	public class LevelSessionDataContainer {
		public long lastResetTime;
		/// <summary>
		/// JsonUtility serializes fields, not properties, so the reset time lives in the long field
		/// as a Windows file time and this property only converts it; the default of 0 maps to the
		/// file time epoch.
		/// </summary>
		public System.DateTimeOffset lastResetTimeUtc {
			get { return System.DateTimeOffset.FromFileTime(lastResetTime); }
			set { lastResetTime = value.ToFileTime(); }
		}

		/// <summary>
		/// A new container takes the scene that is active and the LevelManager.targetSet current at
		/// construction, so these defaults depend on when it is created.
		/// </summary>
		public string lastLevelName = SceneManager.GetActiveScene().name;
		public string lastLevelSet = LevelManager.targetSet.ToString();
		public LevelSessionData[] levelSessions = new LevelSessionData[] {};

		public LevelSessionDataContainer() {
		}

		/// <summary>
		/// Does not check for an existing entry of the same level; the static AddLevelSessionData
		/// checks first, and GetData returns the first match.
		/// </summary>
		public void AddSessionData(LevelSessionData lsd) {
			LevelSessionData[] lsds = new LevelSessionData[levelSessions.Length + 1];
			for (int i = 0; i < levelSessions.Length; i++) {
				lsds[i] = levelSessions[i];
			}
			lsds[lsds.Length - 1] = lsd;
			levelSessions = lsds;
		}

		public LevelSessionData GetData(string levelName) {
			for (int i = 0; i < levelSessions.Length; i++) {
				if (levelSessions[i].level == levelName) {
					return levelSessions[i];
				}
			}
			return null;
		}
	}




	/// <summary>
	/// One collectible's saved state. The set is kept as its enum name in setString, and lookups
	/// identify an entry by level plus name only.
	/// </summary>
	[System.Serializable]
	public class FindableData {
		public string level = "undefined";
		public string setString = "One";
		/// <summary>
		/// Parses on every read; Enum.Parse throws if setString is not a member name of
		/// Findable.Set.
		/// </summary>
		public Findable.Set set {
			get { return (Findable.Set)System.Enum.Parse(typeof(Findable.Set), setString); }
			set { setString = value.ToString(); }
		}
		public string name = "undefined";
		public bool found;

		public FindableData() {
		}

		/// <summary>
		/// Uses the scene name of the findable's GameObject and its object name as the key, and
		/// always starts as not found.
		/// </summary>
		public FindableData(Findable findable) {
			level = findable.gameObject.scene.name;
			set = findable.targetSet;
			name = findable.name;
			found = false;
		}
	}

	[System.Serializable]
	public class FindableDataContainer {
		public FindableData[] findableData = new FindableData[] {};

		public FindableDataContainer() {
		}

		public void AddFindableData(FindableData fd) {
			FindableData[] fds = new FindableData[findableData.Length + 1];
			for (int i = 0; i < findableData.Length; i++) {
				fds[i] = findableData[i];
			}
			fds[fds.Length - 1] = fd;
			findableData = fds;
		}

		/// <summary>
		/// Matches on level and name only, so two findables with the same name in one scene share
		/// one entry even if their sets differ; returns null when nothing matches.
		/// </summary>
		public FindableData GetData(string level, string name) {
			for (int i = 0; i < findableData.Length; i++) {
				if (findableData[i].level == level && findableData[i].name == name) {
					return findableData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Same match as the string overload, using the findable's scene name and object name.
		/// </summary>
		public FindableData GetData(Findable findable) {
			for (int i = 0; i < findableData.Length; i++) {
				if (findableData[i].level == findable.gameObject.scene.name && findableData[i].name == findable.name) {
					return findableData[i];
				}
			}
			return null;
		}
	}
	[System.Serializable]
	public class AchievementData {
		public string achievementId = "undefined";

		public AchievementData() {
		}

		public AchievementData(string achievementId) {
			this.achievementId = achievementId;
		}
	}

	/// <summary>
	/// Achievements queued for unlock. AddAchievementData itself keeps duplicates;
	/// SaveGame.AddAchievementToUnlock filters them out first.
	/// </summary>
	[System.Serializable]
	public class AchievementDataContainer {
		public AchievementData[] achievementData = new AchievementData[] {};

		public AchievementDataContainer() {
		}

		public void AddAchievementData(AchievementData data) {
			AchievementData[] newData = new AchievementData[achievementData.Length + 1];
			for (int i = 0; i < achievementData.Length; i++) {
				newData[i] = achievementData[i];
			}
			newData[newData.Length - 1] = data;
			achievementData = newData;
		}

		public bool HasAchievementData(string achievementId) {
			foreach (var item in achievementData) {
				if (item.achievementId == achievementId) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Removes every entry with this id and puts a new array in the field; an absent id changes
		/// only the array reference.
		/// </summary>
		public void RemoveAchievementData(string achievementId) {

			var l = achievementData.ToList();
			l.RemoveAll(x => x.achievementId == achievementId);
			achievementData = l.ToArray();
		}

		public void ClearAchievementData() {
			achievementData = new AchievementData[0];
		}
	}



	// https://unity3d.com/fr/learn/tutorials/topics/scripting/data-persistence-saving-and-loading-data

	static readonly string targetsDataPath = "/targets.data";
	/// <summary>
	/// Each path starts with a slash and is appended to Application.persistentDataPath; the same
	/// string is the PlayerPrefs2 key that Load falls back to.
	/// </summary>
	static readonly string sessionsDataPath = "/sessions.data";
	static readonly string achievementsDataPath = "/achievements.data";

	LevelSessionDataContainer sessionData;
	FindableDataContainer findableData;
	AchievementDataContainer achievementData;
	// Files that exist but could not be read; they are not written over in this session.
	List<string> unreadFiles = new List<string>();

	/// <summary>
	/// _instance is assigned before LoadAllData runs, so the nested instance calls made by
	/// SaveAllData and ClearAllData during loading reach this same object instead of building
	/// another. Setting it to null makes the next access load from disk again.
	/// </summary>
	static SaveGame instance {
		get {
			if (_instance == null) {
				_instance = new SaveGame();
				_instance.LoadAllData();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	public SaveGame() { }

	/// <summary>
	/// Writes only the findable and session files; achievements are saved separately through
	/// SaveAchievementData.
	/// </summary>
	public static void SaveAllData() {
		instance.Save(instance.findableData, targetsDataPath);
		instance.Save(instance.sessionData, sessionsDataPath);
	}

	public static void SaveAchievementData() {
		instance.Save(instance.achievementData, achievementsDataPath);
	}

	/// <summary>
	/// In event mode nothing is read from disk: ClearAllData(true) empties everything and writes
	/// empty findable and session files over the existing ones.
	/// </summary>
	void LoadAllData() {
		if (Sett.ings && Sett.ings.eventMode) {
			ClearAllData(true);
			return;
		}

		bool makeNewFile = false;

		// A container that Load returns null for gets replaced by an empty one and sets
		// makeNewFile. A file that threw on read is also in unreadFiles, so the save below leaves
		// it on disk.
		findableData = Load<FindableDataContainer>(targetsDataPath) as FindableDataContainer;
		if (findableData == null) {
			findableData = new FindableDataContainer();
			makeNewFile = true;
		}
		sessionData = Load<LevelSessionDataContainer>(sessionsDataPath) as LevelSessionDataContainer;
		if (sessionData == null) {
			sessionData = new LevelSessionDataContainer();
			makeNewFile = true;
		}
		achievementData = Load<AchievementDataContainer>(achievementsDataPath) as AchievementDataContainer;
		if (achievementData == null) {
			achievementData = new AchievementDataContainer();
			makeNewFile = true;
		}

		// A missing achievements file only sets the flag; SaveAllData does not write it, so that
		// file first appears on a SaveAchievementData call.
		if (makeNewFile) {
			SaveAllData();
		}
	}

	/// <summary>
	/// Replaces all three containers and stamps the reset time; clearing unreadFiles lets later
	/// saves overwrite files that failed to read at load.
	/// </summary>
	public static void ClearAllData(bool saveImmediately = false) {
		instance.findableData = new FindableDataContainer();
		instance.sessionData = new LevelSessionDataContainer();
		instance.sessionData.lastResetTimeUtc = System.DateTimeOffset.UtcNow;
		instance.achievementData = new AchievementDataContainer();
		instance.unreadFiles.Clear();
		if (saveImmediately) {
			SaveAllData();
		}
	}

	/// <summary>
	/// File.CreateText truncates, so every save replaces the whole file; failures are only logged.
	/// A file that could not be read at load keeps what it holds.
	/// </summary>
	void Save<T>(T data, string relativePath) {
		if (unreadFiles.Contains(relativePath)) return;
		// ToJson without pretty printing produces a single line, which Load reads back with one
		// ReadLine.
		string json = JsonUtility.ToJson(data);
		try {
			StreamWriter sw = File.CreateText(Application.persistentDataPath + relativePath);
			sw.WriteLine(json);
			sw.Close();
		}
		catch (Exception e) {
			Debug.LogError(e.ToString());
		}
	}

	// Load any type T form JSON saved in PlayerPrefs or as a data file under the given path.
	object Load<T>(string relativePath, bool forceLoadFromPlayerPrefs = false) {
		string data = string.Empty;
		// Sources are tried in this order: PlayerPrefs2 when forced and the key exists, else the
		// file, else the PlayerPrefs2 key, else null without parsing.
		if (forceLoadFromPlayerPrefs && PlayerPrefs2.HasKey(relativePath)) {
			data = PlayerPrefs2.GetString(relativePath, string.Empty);
		}
		else if (File.Exists(Application.persistentDataPath + relativePath)) {
			try {
				StreamReader sr = File.OpenText(Application.persistentDataPath + relativePath);
				// Only the first line is read, matching the single line that Save writes.
				data = sr.ReadLine();
				sr.Close();
			}
			catch (Exception e) {
				Debug.LogError(e.ToString());
				// Listed so that Save will not replace this file during the session; data stays
				// empty and still goes to the parser below.
				unreadFiles.Add(relativePath);
			}
		}
		else if (PlayerPrefs2.HasKey(relativePath)) {
			data = PlayerPrefs2.GetString(relativePath, string.Empty);
		}
		else {
			return null;
		}

		object o = null;
		try {
			// A parse exception is logged and yields null. A file that was read but failed to
			// parse is not in unreadFiles, so the save in LoadAllData replaces it.
			o = JsonUtility.FromJson<T>(data);
		}
		catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		return o;
	}

	public static bool HasFindableData(Findable findable) {
		FindableData fd = instance.findableData.GetData(findable);
		if (fd != null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates an entry keyed by scene and object name that starts as not found; a second call for
	/// the same findable only logs a warning.
	/// </summary>
	public static void AddFindableData(Findable findable) {
		FindableData fd = instance.findableData.GetData(findable);
		if (fd != null) {
			Debug.LogWarning("Tried adding findable data while there is already an entry of this findable in the data!");
			return;
		}
		instance.findableData.AddFindableData(new FindableData(findable));
	}

	/// <summary>
	/// This setter and the getter below require that AddFindableData has already run for the
	/// findable; otherwise GetData returns null and the dereference throws.
	/// </summary>
	public static void SetFindableFound(Findable findable, bool found) {
		instance.findableData.GetData(findable).found = found;
	}

	public static bool GetFindableFound(Findable findable) {
		return instance.findableData.GetData(findable).found;
	}

	/// <summary>
	/// Linear scan over every saved findable, and each comparison parses the entry's set string.
	/// Found and total counts use the same level and set filter, so found never exceeds total.
	/// </summary>
	public static int GetFindablesFoundCount(string levelName, Findable.Set set) {
		int count = 0;
		for (int i = 0; i < instance.findableData.findableData.Length; i++) {
			if (instance.findableData.findableData[i].level == levelName && instance.findableData.findableData[i].set == set) {
				if (instance.findableData.findableData[i].found) {
					count++;
				}
			}
		}
		return count;
	}

	public static int GetFindablesTotalCount(string levelName, Findable.Set set) {
		int count = 0;
		for (int i = 0; i < instance.findableData.findableData.Length; i++) {
			if (instance.findableData.findableData[i].level == levelName && instance.findableData.findableData[i].set == set) {
				count++;
			}
		}
		return count;
	}

	public static void VerifyFindables(string levelName) {
		List<FindableData> l = null;
		bool dirty = false;
		// Walks backwards so that RemoveAt(i) on the list copy does not shift the indices still to
		// be visited; the copy is made only when the first entry no longer known to
		// Findable.HasFindableById appears.
		for (int i = instance.findableData.findableData.Length - 1; i >= 0; i--) {
			if (instance.findableData.findableData[i].level != levelName) {
				continue;
			}

			if (!Findable.HasFindableById(instance.findableData.findableData[i].name)) {
				if (l == null) {
					l = new List<FindableData>(instance.findableData.findableData);
				}
				Debug.Log("Removing saved data for old target: "+instance.findableData.findableData[i].name);
				l.RemoveAt(i);
				dirty = true;
			}
		}
		if (l != null) {
			instance.findableData.findableData = l.ToArray();
		}

		// After merge, set found = true on all of these
		if (HasLevelSessionData(levelName) && instance.sessionData.GetData(levelName).forceAllFound) {
			// Applies to every set in the level, not only the current one, and counts as a change
			// only for entries that were not found yet.
			for (int i = 0; i < instance.findableData.findableData.Length; i++) {
				if (instance.findableData.findableData[i].level != levelName) {
					continue;
				}
				if (!instance.findableData.findableData[i].found) {
					instance.findableData.findableData[i].found = true;
					dirty = true;
				}
			}
		}

		// Uses LevelManager.CurrentLevel and targetSet rather than levelName, needs that level's
		// session entry, and does not mark dirty, so this flag reaches disk only with a later
		// save.
		if (Findable.TargetsLeftForUnlock() <= 0) {
			SetLevelEnoughFound(LevelManager.CurrentLevel(), true, LevelManager.targetSet);
		}

		if (dirty) {
			SaveAllData();
		}
	}

	/// <summary>
	/// This setter and the session setters below change memory only; SaveAllData persists them.
	/// </summary>
	public static void SetLastLevel(string levelName) {
		instance.sessionData.lastLevelName = levelName;
	}

	public static string GetLastLevel() {
		return instance.sessionData.lastLevelName;
	}

	public static void SetLastTargetSet(Findable.Set set) {
		instance.sessionData.lastLevelSet = set.ToString();
	}

	/// <summary>
	/// Enum.Parse throws if the stored name is not a member of Findable.Set.
	/// </summary>
	public static Findable.Set GetLastTargetSet() {
		return StringToTargetSet(instance.sessionData.lastLevelSet);
	}

	public static bool HasLevelSessionData(string levelName) {
		for (int i = 0; i < instance.sessionData.levelSessions.Length; i++) {
			if (instance.sessionData.levelSessions[i].level == levelName) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A new entry starts locked unless LevelManager.IsUnlockedLevel says otherwise; an existing
	/// entry is left unchanged and a warning is logged.
	/// </summary>
	public static void AddLevelSessionData(string levelName) {
		LevelSessionData lsd = instance.sessionData.GetData(levelName);
		if (lsd != null) {
			Debug.LogWarning("Tried adding level session data while there is already an entry of this level in the data!");
			return;
		}
		lsd = new LevelSessionData(levelName);
		if (LevelManager.IsUnlockedLevel(levelName)) {
			lsd.unlocked = true;
		}
		instance.sessionData.AddSessionData(lsd);
	}

	/// <summary>
	/// Ignores unknown levels. The getters and setters after it instead dereference GetData and
	/// throw when AddLevelSessionData has not run for the level.
	/// </summary>
	public static void SetCameraData(string levelName, Vector3 cameraPosition, float orthographicSize) {
		LevelSessionData lsd = instance.sessionData.GetData(levelName);
		if (lsd != null) {
			lsd.cameraPosition = cameraPosition;
			lsd.cameraOrthographicSize = orthographicSize;
		}
	}

	public static Vector3 GetLastCameraPosition(string levelName) {
		return instance.sessionData.GetData(levelName).cameraPosition;
	}

	public static float GetLastCameraOrthographicSize(string levelName) {
		return instance.sessionData.GetData(levelName).cameraOrthographicSize;
	}

	/// <summary>
	/// Adds to the stored total; for example, 12.5 stored plus 3 gives 15.5.
	/// </summary>
	public static void AddTimeSpentInLevel(string levelName, float timeSpent) {
		instance.sessionData.GetData(levelName).timeSpent += timeSpent;
	}

	public static float GetTimeSpentInLevel(string levelName) {
		return instance.sessionData.GetData(levelName).timeSpent;
	}

	public static void SetLevelUnlocked(string levelName, bool unlocked) {
		instance.sessionData.GetData(levelName).unlocked = unlocked;
	}

	public static bool GetLevelUnlocked(string levelName) {
		return instance.sessionData.GetData(levelName).unlocked;
	}

	public static void SetLevelChallengeCompleted(string levelName, bool challengeCompleted) {
		instance.sessionData.GetData(levelName).challengeCompleted = challengeCompleted;
	}

	public static bool GetLevelChallengeCompleted(string levelName) {
		return instance.sessionData.GetData(levelName).challengeCompleted;
	}

	public static void SetLevelVisited(string levelName, bool visited) {
		instance.sessionData.GetData(levelName).visited = visited;
	}

	public static bool GetLevelVisited(string levelName) {
		return instance.sessionData.GetData(levelName).visited;
	}

	public static void SetLevelEnoughFound(string levelName, bool enoughFound, Findable.Set set) {
		instance.sessionData.GetData(levelName).SetEnoughFound(set, enoughFound);
	}

	public static bool GetLevelEnoughFound(string levelName, Findable.Set set) {
		return instance.sessionData.GetData(levelName).GetEnoughFound(set);
	}

	/// <summary>
	/// Example: an unlocked, visited level with 10 findables in the set is complete only when all
	/// 10 are found. With 0 findables in the set, the result is challengeCompleted instead. A level
	/// without session data counts as not completed.
	/// </summary>
	public static bool GetLevelCompleted(string levelName, Findable.Set set) {
		if (!HasLevelSessionData(levelName)) {
			return false;
		}

		if (!GetLevelUnlocked(levelName)) {
			return false;
		}
		if (!GetLevelVisited(levelName)) {
			return false;
		}
		int total = GetFindablesTotalCount(levelName, set);
		if (total > 0) {
			return GetFindablesFoundCount(levelName, set) == total;
		}
		else {
			return GetLevelChallengeCompleted(levelName);
		}
	}

	/// <summary>
	/// True only if every level in LevelManager.levelSequence is complete for the set; an empty
	/// sequence yields true.
	/// </summary>
	public static bool GetSetCompleted(Findable.Set set) {
		for (int i = 0; i < LevelManager.levelSequence.Length; i++) {
			if (!GetLevelCompleted(LevelManager.levelSequence[i], set)) {
				return false;
			}
		}
		return true;
	}

	public static bool GetLevelForceAllFound(string levelName) {
		LevelSessionData lsd = instance.sessionData.GetData(levelName);
		return lsd.forceAllFound;
	}

	public static void VerifyLevels() {
		// Make sure all levels are present
		List<LevelSessionData> l = null;
		// Same backwards walk as in VerifyFindables, dropping sessions for levels that
		// LevelManager.HasLevel rejects. Nothing in this method saves.
		for (int i = instance.sessionData.levelSessions.Length - 1; i >= 0; i--) {
			if (!LevelManager.HasLevel(instance.sessionData.levelSessions[i].level)) {
				if (l == null) {
					l = new List<LevelSessionData>(instance.sessionData.levelSessions);
				}
				if (!Application.isEditor) {
					Debug.Log("Removing saved data for " + instance.sessionData.levelSessions[i].level + " because it doesn't (or no longer) appears in the required level sequence in the level manager.");
				}
				l.RemoveAt(i);
			}
		}
		if (l != null) {
			instance.sessionData.levelSessions = l.ToArray();
		}

		for (int i = 0; i < instance.sessionData.levelSessions.Length; i++) {
			// Make sure that level unlocking logic is still applied, potentially overwritten by a merge.
			if (!instance.sessionData.levelSessions[i].unlocked && LevelManager.IsUnlockedLevel(instance.sessionData.levelSessions[i].level)) {
				Debug.Log("Unlocking level because of level structure change: " + instance.sessionData.levelSessions[i].level);
				instance.sessionData.levelSessions[i].unlocked = true;
			}

			// Make sure that sessions have enoughFound set, since the logic changed to be per set rather than general.
			if (instance.sessionData.levelSessions[i].enoughFoundSetName.Length == 0) {
				// For example, 7 found of 10 gives true if GetUnlockAmountForTargetCount(10) is 7
				// or less.
				int foundCount = 0;
				// Counts findables of every set in the level, not only Set.One, though the result
				// is written to Set.One.
				int targetCount = 0;
				for (int j = 0; j < instance.findableData.findableData.Length; j++) {
					if (instance.findableData.findableData[j].level != instance.sessionData.levelSessions[i].level) {
						continue;
					}
					targetCount++;
					if (instance.findableData.findableData[j].found) {
						foundCount++;
					}
				}

				// We might have not gotten any data yet.
				// But if we are in the first level, we know for certin we didn't gather all targets, so we simply set this to false.
				if (targetCount == 0) {
					instance.sessionData.levelSessions[i].SetEnoughFound(Findable.Set.One, false);
				}
				else {
					// When neither test passes, no entry is written, so the arrays stay empty and
					// the same check runs again on the next verification.
					if (foundCount == targetCount || foundCount >= Findable.GetUnlockAmountForTargetCount(targetCount)) {
						Debug.Log("Adding confirmed 'enoughfound' during level verification for " + instance.sessionData.levelSessions[i].level);
						instance.sessionData.levelSessions[i].SetEnoughFound(Findable.Set.One, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears only findables of the given set; unlocked and visited stay, and the camera position
	/// is kept. The session entry must exist, or the GetData dereference throws.
	/// </summary>
	public static void ResetLevel(string levelName, Findable.Set set) {
		int total = GetFindablesTotalCount(levelName, set);
		if (total > 0) {
			// Uncollect all findables for this level
			for (int i = 0; i < instance.findableData.findableData.Length; i++) {
				if (instance.findableData.findableData[i].level == levelName && instance.findableData.findableData[i].set == set) {
					instance.findableData.findableData[i].found = false;
				}
			}
		}
		LevelSessionData lsd = instance.sessionData.GetData(levelName);
		lsd.cameraOrthographicSize = 0;
		lsd.challengeCompleted = false;
		lsd.SetEnoughFound(set, false);
		// Stamping the reset time lets MergeSaveData keep this reset over an older copy.
		instance.sessionData.lastResetTimeUtc = System.DateTimeOffset.UtcNow;
	}

	/// <summary>
	/// Deduplicates by id before queueing, so repeated unlock requests keep one entry.
	/// </summary>
	public static void AddAchievementToUnlock(string achievementId) {
		if (instance.achievementData.achievementData.Any(x => x.achievementId == achievementId)) {
			Debug.Log("Achievement " + achievementId + " already in save file");
			return;
		}
		instance.achievementData.AddAchievementData(new SaveGame.AchievementData() { achievementId = achievementId });
	}

	public static bool HasAchievementData(string achievementId) {
		return instance.achievementData.HasAchievementData(achievementId);
	}

	/// <summary>
	/// Returns the container's array itself. Add and remove put a new array in the field, so an
	/// array obtained earlier keeps its old contents.
	/// </summary>
	public static AchievementData[] GetAchievementsToUnlock() {
		return instance.achievementData.achievementData;
	}

	public static void RemoveAchievementData(string achievementId) {
		instance.achievementData.RemoveAchievementData(achievementId);
	}

	// These features could help improve things later if we decide to implement online data sync.
	bool MergeSavedDataFromDisk() {
		// Reads the findable and session files again and merges them into memory.
		Debug.Log("Merging data from disk into current save data.");
		FindableDataContainer fdc = Load<FindableDataContainer>(targetsDataPath) as FindableDataContainer;
		LevelSessionDataContainer lsdc = Load<LevelSessionDataContainer>(sessionsDataPath) as LevelSessionDataContainer;
		return MergeDataIntoCurrentData(fdc, lsdc);
	}

	// The entire PlayerPrefs thing is being removed, no longer needing this feature.
	void MergeSavedDataFromPlayerPrefs() {
		Debug.Log("Merging data from PlayerPrefs into current save data.");
		// With the forced flag, the PlayerPrefs2 value wins when its key exists; otherwise Load
		// reads the file first.
		FindableDataContainer fdc = Load<FindableDataContainer>(targetsDataPath, true) as FindableDataContainer;
		LevelSessionDataContainer lsdc = Load<LevelSessionDataContainer>(sessionsDataPath, true) as LevelSessionDataContainer;
		MergeDataIntoCurrentData(fdc, lsdc);
	}

	/// <summary>
	/// Merges find and session data into the current save file, then save.
	/// </summary>
	/// <param name="newFdc">New findable data</param>
	/// <param name="newLsdc">New session data</param>
	/// <returns>True if the new data gave any benefit to the current save, false if there were no changes. Can be used by the caller to decided if they want to reload the game/level after this change.</returns>
	bool MergeDataIntoCurrentData(FindableDataContainer newFdc, LevelSessionDataContainer newLsdc) {
		// Merges into the live containers and then saves; paths in unreadFiles are still skipped
		// by Save.
		FindableDataContainer fdc = findableData;
		LevelSessionDataContainer lsdc = sessionData;
		bool madeNewDiscoveries = MergeSaveData(fdc, lsdc, newFdc, newLsdc);
		SaveAllData();
		return madeNewDiscoveries;
	}

	/// <summary>
	/// Merges new save data into original data
	/// </summary>
	/// <param name="originalFdc">The original findables data, will change with the new data added.</param>
	/// <param name="originalLsdc">The original session data, will change with the new data added.</param>
	/// <param name="newFdc">New findables data, will be ADDED to the original.</param>
	/// <param name="newLsdc">New sessions data, will be ADDED to the original.</param>
	/// <returns>True if the new data made any progress over the original, false if it did not.</returns>
	public static bool MergeSaveData(FindableDataContainer originalFdc, LevelSessionDataContainer originalLsdc, FindableDataContainer newFdc, LevelSessionDataContainer newLsdc) {
		// Merge rules: unknown findables and sessions are appended, booleans are OR-ed so progress
		// is never lost, timeSpent takes the larger value, lastLevelName only moves forward in
		// levelSequence, and lastResetTime takes the later value. Camera data, forceAllFound and
		// lastLevelSet are not merged.
		bool madeNewDiscoveries = false;
		foreach (FindableData fd in newFdc.findableData) {
			FindableData current = originalFdc.GetData(fd.level, fd.name);
			if (current == null) {
				madeNewDiscoveries = true; // Found new discoveries!
				// Appends the same object, not a copy, so the new container and the original share
				// it afterwards.
				originalFdc.AddFindableData(fd);
			}
			else {
				// Merge data
				bool oldFound = current.found;
				current.found = fd.found || current.found;
				if (oldFound != current.found) {
					madeNewDiscoveries = true;
				}
			}
		}
		foreach (LevelSessionData lsd in newLsdc.levelSessions) {
			LevelSessionData current = originalLsdc.GetData(lsd.level);
			if (current == null) {
				madeNewDiscoveries = true;
				originalLsdc.AddSessionData(lsd);
			}
			else {
				// Merge data
				bool oldVisited = current.visited;
				current.visited = lsd.visited || current.visited;
				if (oldVisited != current.visited) {
					madeNewDiscoveries = true;
				}

				bool oldChallengeCompleted = current.challengeCompleted;
				current.challengeCompleted = lsd.challengeCompleted || current.challengeCompleted;
				if (oldChallengeCompleted != current.challengeCompleted) {
					madeNewDiscoveries = true;
				}

				// A little overkill, but we want to be sure that merge works fine even if we add new/more subsets to unlock in a level.
				string[] setNames = Enum.GetNames(typeof(Findable.Set));
				// Loops over every Findable.Set name, so a set present in either copy gets merged
				// even when the other copy has no entry for it.
				for (int i = 0; i < setNames.Length; i++) {
					Findable.Set set = (Findable.Set)System.Enum.Parse(typeof(Findable.Set), setNames[i]);

					int currentResult = Array.IndexOf(current.enoughFoundSetName, setNames[i]);
					int loadedResult = Array.IndexOf(lsd.enoughFoundSetName, setNames[i]);
					if (currentResult == -1 && loadedResult == -1) {
						continue; // No results for this [set] in either loaded or new data.
					}

					bool newValue = current.GetEnoughFound(set) || lsd.GetEnoughFound(set);
					if (newValue != current.GetEnoughFound(set)) {
						madeNewDiscoveries = true;
					}
					// Example: if current lacks "One" and the loaded copy has One = false,
					// newValue is false. That equals current's missing-entry false, so no
					// discovery is counted, but SetEnoughFound still appends One = false.
					current.SetEnoughFound(set, newValue); // Either add new data, or OR merge with old.
				}

				bool oldUnlocked = current.unlocked;
				current.unlocked = lsd.unlocked || current.unlocked;
				if (current.unlocked != oldUnlocked) {
					madeNewDiscoveries = true;
				}

				current.timeSpent = Mathf.Max(lsd.timeSpent, current.timeSpent); // Keep the one highest
			}
		}

		// IndexOf gives -1 for a name not in levelSequence. An unknown new name therefore never
		// replaces a known one, while any known new name replaces an unknown original.
		if (Array.IndexOf(LevelManager.levelSequence, newLsdc.lastLevelName) > Array.IndexOf(LevelManager.levelSequence, originalLsdc.lastLevelName)) {
			// The new data list us further into the game!
			originalLsdc.lastLevelName = newLsdc.lastLevelName;
			madeNewDiscoveries = true;
		}

		// Keep the latest reset info.
		if (newLsdc.lastResetTime > originalLsdc.lastResetTime) {
			// A later reset time is taken but does not count as a discovery.
			originalLsdc.lastResetTime = newLsdc.lastResetTime;
		}

		return madeNewDiscoveries;
	}

	/// <summary>
	/// Throws if the string is not a member name of Findable.Set.
	/// </summary>
	static Findable.Set StringToTargetSet(string targetSetString) {
		return (Findable.Set)System.Enum.Parse(typeof(Findable.Set), targetSetString);
	}

	void ReloadGame() {
		// Reloads only when LevelManager.RequireReloadAfterProgressHack returns true, loading the
		// stored last level.
		if (LevelManager.RequireReloadAfterProgressHack()) {
			LevelManager.LoadLevel(GetLastLevel());
		}
	}

	/// <summary>
	/// Marks a level as fully done in memory: creates its session if missing and sets the flags.
	/// Its findables are marked found later, by VerifyFindables reading forceAllFound. Nothing is
	/// saved here.
	/// </summary>
	public static void ForceAllFoundInLevel(string levelName) {
		if (Array.IndexOf(LevelManager.levelSequence, levelName) == -1) {
			Debug.LogError("Couldn't find a level named " + levelName + " so couldn't unlock everything in it.");
			return;
		}

		LevelSessionData lsd = instance.sessionData.GetData(levelName);
		if (lsd == null) {
			// Data for this level might not yet exist, even if the player won all proframming and sound puzzle levels
			lsd = new LevelSessionData(levelName);
			instance.sessionData.AddSessionData(lsd);
		}
		lsd.unlocked = true;
		lsd.visited = true;
		lsd.challengeCompleted = true;
		lsd.forceAllFound = true;
		// enoughFound is forced only for Set.One.
		lsd.SetEnoughFound(Findable.Set.One, true);

		instance.sessionData.lastResetTimeUtc = System.DateTimeOffset.UtcNow;
	}

	public static void ForceAllFoundUntilRequiredLevel(string levelName) {
		int target = Array.IndexOf(LevelManager.levelSequence, levelName);
		if (target == -1) {
			Debug.LogError("Couldn't find a level named " + levelName + " so couldn't unlock everything up to that point.");
			return;
		}

		Debug.Log("Forcing everything up to " + levelName + " to unlock.");

		// The range is inclusive: for a target at index 2, levels 0, 1 and 2 are forced, and level
		// 3 is only unlocked.
		for (int i = 0; i <= target; i++) {
			ForceAllFoundInLevel(LevelManager.levelSequence[i]);
		}

		// Unlock the "next" level anyway, since that is normally intended (you unlock the map/the button to click that begins the loading of the next level).
		if (target+1 < LevelManager.levelSequence.Length) {
			// Data for this level might not yet exist, even if the player won all proframming and sound puzzle levels
			LevelSessionData lsd = instance.sessionData.GetData(LevelManager.levelSequence[target+1]);
			if (lsd == null) {
				lsd = new LevelSessionData(LevelManager.levelSequence[target+1]);
				instance.sessionData.AddSessionData(lsd);
			}

			lsd.unlocked = true;
		}

		instance.ReloadGame();
	}

	public static void ForceAllFoundForSet(string set) {
		// The -1 array is a sentinel for unrecognised names; the default branch keeps it, and the
		// check below returns before any level is touched.
		int[] indices = new int[]{-1,-1,-1,-1,-1};
		switch (set) {
			case "Forest":
				indices = LevelManager.themeForest;
				break;
			case "DryLands":
				indices = LevelManager.themeDryLands;
				break;
			case "City":
				indices = LevelManager.themeCity;
				break;
			case "Snow":
				indices = LevelManager.themeSnow;
				break;
			case "Factory":
				indices = LevelManager.themeFactory;
				break;
			default:
			Debug.LogError("Couldn't find a set named " + set + " so couldn't unlock everything in it.");
			break;
		}
		if (indices[0] == -1) {
			return;
		}

		for (int i = 0; i < indices.Length; i++) {
			// Theme arrays hold indices into levelSequence; every listed level is forced before a
			// single reload.
			ForceAllFoundInLevel(LevelManager.levelSequence[indices[i]]);
		}

		instance.ReloadGame();
	}
}
