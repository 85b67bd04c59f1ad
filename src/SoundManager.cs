using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays every sound of the game from the clips it holds, on AudioSources it adds as needed, and
/// mutes the ambient sources that are out of the camera's hearing. One in each scene loaded on
/// its own (the level or menu scene).
/// </summary>
public class SoundManager : MonoBehaviour
{
	static SoundManager instance;

	// A Sound named "Tap" that may play any clip of its group plays "Tap", "Tap1", "Tap2", ...
	public AudioClip[] clips;

	// Pooled sources, each on its own child object, and the volume of the Sound each plays.
	private List<AudioSource> sources = new List<AudioSource>();
	private List<float> soundVolumes = new List<float>();

	// Static, as ambient sources and the screen fade may wake before this does.
	static List<AmbientSource> ambientSources = new List<AmbientSource>();
	static HashSet<AmbientSource> mutedAmbientSources = new HashSet<AmbientSource>();
	static float volumeMultiplier = 1f;

	// AmbientSource spreads its sources over this many frames (distanceMuteCheckFrame).
	public const int distanceMuteCheckFrames = 3;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// Without a level camera there is nothing to be far from.
		if(CameraControls.instance == null)
			return;

		for(int i = 0; i < ambientSources.Count; i++)
		{
			if(Time.frameCount % distanceMuteCheckFrames == ambientSources[i].distanceMuteCheckFrame)
				CheckDistanceMuteAmbientSource(ambientSources[i]);
		}
	}

	/// <summary>
	/// Plays the sound at a world position. Sounds the player did not cause are only played near
	/// the camera.
	/// </summary>
	public static void PlaySound(Sound sound, Vector3 position, bool isInteraction)
	{
		if(!isInteraction && CameraControls.instance != null && Vector2.SqrMagnitude(CameraControls.cameraPosition - position) > CameraControls.visibleCircleSqrd)
			return;

		// On the camera's depth like the ambient sources, so only the distance across the level
		// counts.
		instance.Play(sound, new Vector3(position.x, position.y, -10f), 1f);
	}

	/// <summary>
	/// Plays the sound without a position and returns the clip played (null when none was found).
	/// </summary>
	public static AudioClip PlayInterfaceSound(Sound sound)
	{
		return instance.Play(sound, Vector3.zero, 0f);
	}

	AudioClip Play(Sound sound, Vector3 position, float spatialBlend)
	{
		AudioClip[] candidates = GetAllClips(sound);
		if(candidates.Length == 0)
		{
			Debug.LogWarning("Couldn't find a clip for sound: " + sound.name);
			return null;
		}
		AudioClip clip = candidates[Random.Range(0, candidates.Length)];

		int id = GetFreeSource();
		AudioSource source = sources[id];
		soundVolumes[id] = sound.GetVolume();

		source.transform.position = position;
		source.spatialBlend = spatialBlend;
		source.clip = clip;
		source.volume = soundVolumes[id] * GetVolume() * volumeMultiplier;
		source.Play();

		return clip;
	}

	int GetFreeSource()
	{
		for(int i = 0; i < sources.Count; i++)
		{
			if(!sources[i].isPlaying)
				return i;
		}

		GameObject sourceObject = new GameObject("Sound " + sources.Count);
		sourceObject.transform.SetParent(transform);
		AudioSource source = sourceObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		sources.Add(source);
		soundVolumes.Add(1f);
		return sources.Count - 1;
	}

	/// <summary>
	/// The clips a Sound may play: its group when it may play any, otherwise the clip of its name.
	/// </summary>
	public static AudioClip[] GetAllClips(Sound sound)
	{
		List<AudioClip> found = new List<AudioClip>();
		foreach(AudioClip clip in instance.clips)
		{
			if(clip.name == sound.name || sound.playAny && IsNumberedAfter(clip.name, sound.name))
				found.Add(clip);
		}
		return found.ToArray();
	}

	// "Tap12" is numbered after "Tap"; "TapLong" is not.
	static bool IsNumberedAfter(string clipName, string groupName)
	{
		if(clipName.Length <= groupName.Length || !clipName.StartsWith(groupName))
			return false;

		for(int i = groupName.Length; i < clipName.Length; i++)
		{
			if(!char.IsDigit(clipName[i]))
				return false;
		}
		return true;
	}

	public static float GetVolume()
	{
		return PlayerPrefs2.GetFloat("Volume", 1f);
	}

	public static void SetVolume(float volume)
	{
		PlayerPrefs2.SetFloat("Volume", volume);
		ApplyVolume();
	}

	/// <summary>
	/// Scales all sound on top of the volume setting; the screen fade silences the game with it.
	/// </summary>
	public static void SetVolumeMultiplier(float multiplier)
	{
		volumeMultiplier = multiplier;
		ApplyVolume();
	}

	static void ApplyVolume()
	{
		float volume = GetVolume() * volumeMultiplier;

		if(instance)
		{
			for(int i = 0; i < instance.sources.Count; i++)
				instance.sources[i].volume = instance.soundVolumes[i] * volume;
		}

		for(int i = 0; i < ambientSources.Count; i++)
			ambientSources[i].SetVolumeMultipier(volume);
	}

	public static void RegisterAmbientSource(AmbientSource source, bool register = true)
	{
		if(register)
		{
			ambientSources.Add(source);
			source.SetVolumeMultipier(GetVolume() * volumeMultiplier);
		}
		else
		{
			ambientSources.Remove(source);
			mutedAmbientSources.Remove(source);
		}
	}

	/// <summary>
	/// Mutes the source while the camera is beyond its maximum distance, unmutes it when back.
	/// </summary>
	public static void CheckDistanceMuteAmbientSource(AmbientSource source)
	{
		bool mute = Vector2.SqrMagnitude(CameraControls.cameraPosition - source.transform.position) > source.sourceMaxDistanceSqrd;

		// Told only on a change, as unmuting restarts the source's wait before it plays.
		if(mute != mutedAmbientSources.Contains(source))
		{
			if(mute)
				mutedAmbientSources.Add(source);
			else
				mutedAmbientSources.Remove(source);
			source.SetDistanceMute(mute);
		}
	}
}
