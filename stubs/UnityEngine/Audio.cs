// Stand-in for the Unity engine's AudioSource, AudioClip and AudioListener: state only, plays nothing.
// A source plays on the virtual clock (Time.time) until its clip's length has passed, unless it loops.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		float m_Length;
		int m_Frequency = 44100;
		int m_Channels = 2;

		public AudioClip() { }

		// For the host and tests: a silent clip of that many seconds.
		public AudioClip(string name, float length) { this.name = name; m_Length = length; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
			return clip;
		}

		public float length { get { return m_Length; } }
		public int frequency { get { return m_Frequency; } }
		public int channels { get { return m_Channels; } }
		public int samples { get { return (int)(m_Length * m_Frequency); } }
		public bool isReadyToPlay { get { return true; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public bool bypassEffects;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public float pan;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode;

		float m_Pitch = 1f;
		bool playing;		// started and not stopped or paused (may have run out: see isPlaying)
		bool paused;
		float startClock;	// Time.time when the current run started
		float startOffset;	// clip time at startClock
		float stoppedTime;	// clip time while not running

		// Clip seconds played so far in this run, before looping.
		float Elapsed { get { return startOffset + (Time.time - startClock) * Mathf.Abs(m_Pitch); } }

		bool RanOut { get { return clip == null || (!loop && Elapsed >= clip.length); } }

		public bool isPlaying
		{
			get
			{
				if (playing && RanOut) { playing = false; stoppedTime = 0f; }
				return playing;
			}
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { if (isPlaying) { startOffset = Elapsed; startClock = Time.time; } m_Pitch = value; }
		}

		public float time
		{
			get
			{
				if (!isPlaying) return stoppedTime;
				float t = Elapsed;
				return clip.length > 0f ? Mathf.Repeat(t, clip.length) : 0f;
			}
			set
			{
				float t = Mathf.Max(0f, value);
				if (isPlaying) { startOffset = t; startClock = Time.time; } else stoppedTime = t;
			}
		}

		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { if (clip != null) time = (float)value / clip.frequency; }
		}

		public void Play()
		{
			if (clip == null) return;
			startOffset = paused ? stoppedTime : (playing ? 0f : stoppedTime);
			startClock = Time.time;
			playing = true;
			paused = false;
		}

		public void Play(ulong delay) { Play(); }

		public void Stop()
		{
			playing = false;
			paused = false;
			stoppedTime = 0f;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			stoppedTime = time;
			playing = false;
			paused = true;
		}

		// A one shot plays over what is playing; the source keeps no state of it.
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		// Makes an object with a source that plays the clip there and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = (AudioSource)go.AddComponent(typeof(AudioSource));
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}

	public class AudioListener : Behaviour
	{
		static float m_Volume = 1f;

		public static float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public static bool pause;
		public bool ignoreListenerVolume;
	}
}
