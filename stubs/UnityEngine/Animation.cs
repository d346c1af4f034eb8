// Stand-in for the Unity engine's legacy Animation, AnimationState and AnimationClip: state only, animates nothing.
// A state plays on the virtual clock (Time.time) until its length has passed, unless it loops or clamps forever.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps animation state without moving any transform. Each AnimationState works out its time
	/// from Time.time, the time it started and its speed. Animation's Play, CrossFade, Blend and
	/// Stop only start, fade out or halt these states. A state stops playing once a fade-out has
	/// passed, or once a Default or Once clip has played its full length.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		float m_Length;
		public float frameRate = 30f;
		public WrapMode wrapMode;

		public AnimationClip() { }

		// For the host and tests: a clip of that many seconds.
		public AnimationClip(string name, float length) { this.name = name; m_Length = length; }

		public float length { get { return m_Length; } }
	}

	// Base of AnimationState: `if (state)` tests that it exists.
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference o) { return (object)o != null; }
	}

	[Serializable]
	public class AnimationState : TrackedReference
	{
		internal Animation owner;
		string m_Name;
		AnimationClip m_Clip;
		public int layer;
		public float weight = 1f;
		public WrapMode wrapMode;
		float m_Speed = 1f;
		bool playing;
		float startClock;	// Time.time when time was last set or the speed changed
		float startTime;	// state time at startClock
		float stopClock = float.PositiveInfinity;	// when a fade-out ends
		readonly List<Transform> mixing = new List<Transform>();	// bones this state animates alone (none: all)

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			m_Clip = clip;
			m_Name = name;
			wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
		}

		public string name { get { return m_Name; } set { m_Name = value; } }
		public AnimationClip clip { get { return m_Clip; } }
		public float length { get { return m_Clip == null ? 0f : m_Clip.length; } }

		float RawTime { get { return playing ? startTime + (Time.time - startClock) * m_Speed : startTime; } }

		bool Ends { get { return wrapMode == WrapMode.Default || wrapMode == WrapMode.Once; } }

		// Plays until a fade-out ends, or, for Once, until the end of the clip (then rewinds).
		public bool enabled
		{
			get
			{
				if (playing && (Time.time >= stopClock || (Ends && (m_Speed >= 0f ? RawTime >= length : RawTime <= 0f))))
					Halt();
				return playing;
			}
			set
			{
				if (value == enabled) return;
				startTime = RawTime;
				startClock = Time.time;
				stopClock = float.PositiveInfinity;
				playing = value;
			}
		}

		internal void Halt() { playing = false; startTime = 0f; stopClock = float.PositiveInfinity; }
		internal void FadeOut(float seconds) { if (enabled) stopClock = Time.time + seconds; }
		internal void Run() { bool was = enabled; stopClock = float.PositiveInfinity; if (!was) enabled = true; }

		public float time
		{
			get { return enabled ? RawTime : startTime; }
			set { startTime = value; startClock = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { startTime = time; startClock = Time.time; m_Speed = value; }
		}

		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
		/// <summary>
		/// The recursive flag is ignored here; in Unity, passing true also mixes every child of the
		/// transform.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) { if (!mixing.Contains(mix)) mixing.Add(mix); }
		public void RemoveMixingTransform(Transform mix) { mixing.Remove(mix); }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public bool animatePhysics;
		WrapMode m_WrapMode;

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; foreach (AnimationState s in states) s.wrapMode = value; }
		}

		public AnimationState this[string name] { get { return Find(name); } }

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states) if (s.name == name) return s;
			return null;
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			RemoveClip(newName);
			states.Add(new AnimationState(this, clip, newName));
			if (this.clip == null) this.clip = clip;
		}

		/// <summary>
		/// The frame range is ignored and the whole clip is added under the new name, whereas Unity
		/// plays only the frames from firstFrame to lastFrame.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s == null ? null : s.clip;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		AnimationState Named(string name)
		{
			AnimationState s = Find(name);
			if (s == null)
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		string DefaultName { get { return clip == null ? null : clip.name; } }

		public bool Play() { return Play(DefaultName, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return Play(DefaultName, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = Named(animation);
			if (target == null) return false;
			foreach (AnimationState s in states)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) s.Halt();
			target.weight = 1f;
			target.Run();
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

		// The others fade out over fadeLength and then stop.
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState target = Named(animation);
			if (target == null) return;
			foreach (AnimationState s in states)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) s.FadeOut(fadeLength);
			target.weight = 1f;
			target.Run();
		}

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		/// <summary>
		/// fadeLength is ignored and the weight jumps straight to targetWeight, whereas Unity fades
		/// the weight toward that value over fadeLength seconds.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState target = Named(animation);
			if (target == null) return;
			target.weight = targetWeight;
			target.Run();
		}

		public void Stop() { foreach (AnimationState s in states) s.Halt(); }

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.Halt();
		}

		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }

		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.time = 0f;
		}

		/// <summary>
		/// Empty here; Unity applies the current state of every animation to the object's
		/// transforms.
		/// </summary>
		public void Sample() { }
	}
}
