// Stand-in for Unity's audio (the engine is not here): no sound; an AudioSource knows its clip and whether and where it plays, advanced by Time.deltaTime and pitch.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float clipLength;
		int clipFrequency = 44100;

		public float length { get { return clipLength; } }
		public int frequency { get { return clipFrequency; } }
		public int samples { get { return (int)(clipLength * clipFrequency); } }

		// Host-facing (not Unity's): a silent stand-in clip of the given length in seconds.
		public static AudioClip Placeholder(string name, float length)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.clipLength = length;
			return c;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float spatialBlend;
		public float maxDistance = 500f;
		public AudioMixerGroup outputAudioMixerGroup;

		[NonSerialized] bool playing;
		[NonSerialized] float position;

		public bool isPlaying { get { return playing; } }

		public int timeSamples
		{
			get { return clip != null ? (int)(position * clip.frequency) : 0; }
			set { if (clip != null) position = (float)value / clip.frequency; }
		}

		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
			playing = true;
			position = 0f;
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
		}

		void OnEnable()
		{
			if (playOnAwake) Play();
		}

		void OnDisable()
		{
			Stop();
		}

		void Update()
		{
			if (!playing) return;
			position += Time.deltaTime * Math.Abs(pitch);
			if (position < clip.length) return;
			if (loop && clip.length > 0f) position %= clip.length;
			else Stop();
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
