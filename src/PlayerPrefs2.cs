/*
 * Static pass-through to Unity PlayerPrefs that gives the game one place for its persisted
 * settings; every method forwards its arguments unchanged.
 */
using UnityEngine;

public static class PlayerPrefs2 {

    public static void Save() {
		PlayerPrefs.Save();
	}

	public static void DeleteAll() {
		PlayerPrefs.DeleteAll();
	}
	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(key);
	}

	public static float GetFloat(string key, float defaultValue = 0.0f) {
		return PlayerPrefs.GetFloat(key, defaultValue);
	}
	/// <summary>
	/// Defaults to 1 rather than the 0 that PlayerPrefs uses, so a missing key read without an
	/// explicit default returns 1.
	/// </summary>
	public static int GetInt(string key, int defaultValue = 1) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}
	public static string GetString(string key, string defaultValue = "") {
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static bool HasKey(string key) {
		return PlayerPrefs.HasKey(key);
	}

	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetFloat(key, value);
	}
	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
}
