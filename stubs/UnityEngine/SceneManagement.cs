// Stand-in for Unity's UnityEngine.SceneManagement (the engine is not here): scenes the host registers with a builder, loaded Single or Additive at the end of the frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	// One loaded (or loading) scene.
	internal sealed class SceneData
	{
		internal string name;
		internal bool loaded;       // false while its builder runs and after it is unloaded
		internal SceneData(string name) { this.name = name; }
	}

	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data?.name; } }
	}

	public static class SceneManager
	{
		// After the new scene's Awake/OnEnable, before its Start.
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
		internal static void ClearEvents() { sceneLoaded = null; }

		public static Scene GetActiveScene() { return new Scene(Engine.active); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		// Done at the end of the frame.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!Engine.registered.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: the host has not registered it.");
				return;
			}
			Engine.pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}
	}
}
