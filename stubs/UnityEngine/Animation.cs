// Stand-in for the legacy animation system of the Unity 4 engine: Animation, AnimationState,
// AnimationClip and their enums. Nothing is posed; the states keep honest play time against Time.time
// (a state started with Play stays playing until its clip has run out, looping wrap modes keep playing).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }

	// Game time gone by since the last look. The clock may step back inside FixedUpdate (fixed time runs
	// behind frame time); that is no time gone by. A frame count going back means the engine was reset.
	internal struct GameTimeCursor
	{
		float m_Last; int m_Frame; bool m_Set;
		public float Elapsed()
		{
			float now = Time.time; int frame = Time.frameCount;
			if (!m_Set || frame < m_Frame) { m_Set = true; m_Last = now; m_Frame = frame; return 0f; }
			m_Frame = frame;
			if (now <= m_Last) return 0f;
			float dt = now - m_Last;
			m_Last = now;
			return dt;
		}
	}

	public class AnimationClip : Object
	{
		public WrapMode wrapMode;
		// Length in seconds of the clip asset (read-only in Unity; the host sets it when it builds the asset).
		public float length { get; set; }
	}

	public sealed class AnimationState
	{
		internal bool m_Enabled;
		internal float m_Time;
		internal float m_FadeOutAt = -1f;   // Time.time at which a cross-faded-out state stops
		WrapMode m_WrapMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.clip = clip; this.name = name;
			m_WrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float speed = 1f;
		public int layer;
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		internal bool Loops { get { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong || m_WrapMode == WrapMode.ClampForever; } }

		// Moves the state on by dt seconds of game time; returns the time left over when it ran out.
		internal float Step(float now, float dt)
		{
			if (!m_Enabled) return 0f;
			if (m_FadeOutAt >= 0f && now >= m_FadeOutAt) { Finish(); return 0f; }
			m_Time += dt * speed;
			if (Loops || speed == 0f) return 0f;
			float l = clip.length;
			if (speed > 0f && m_Time >= l) { float over = (m_Time - l) / speed; Finish(); return over; }
			if (speed < 0f && m_Time <= 0f) { float over = m_Time / speed; Finish(); return over; }
			return 0f;
		}
		internal void Finish() { m_Enabled = false; m_Time = 0f; m_FadeOutAt = -1f; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;
		// The clips of the component (its serialized "Animations" list).
		List<AnimationClip> m_Clips = new List<AnimationClip>();
		List<string> m_ClipNames = new List<string>();
		[NonSerialized] List<AnimationState> m_States;
		[NonSerialized] List<string> m_Queue = new List<string>();
		[NonSerialized] GameTimeCursor m_Clock;

		// The engine sends OnEnable to every behaviour, as Unity starts the default clip on activation.
		void OnEnable() { if (playAutomatically && clip != null) Play(); }

		List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					if (m_Queue == null) m_Queue = new List<string>();
					for (int i = 0; i < m_Clips.Count; i++) m_States.Add(new AnimationState(this, m_Clips[i], m_ClipNames[i]));
				}
				return m_States;
			}
		}

		// Brings every state up to the current game time.
		internal void Advance()
		{
			float dt = m_Clock.Elapsed(), now = Time.time;
			if (dt <= 0f) return;
			float leftover = 0f;
			foreach (AnimationState s in States) leftover = Math.Max(leftover, s.Step(now, dt));
			while (m_Queue.Count > 0 && !AnyEnabled())
			{
				AnimationState next = this[m_Queue[0]];
				m_Queue.RemoveAt(0);
				if (next == null) continue;
				next.m_Enabled = true; next.m_Time = 0f;
				leftover = next.Step(now, leftover);
			}
		}
		bool AnyEnabled() { foreach (AnimationState s in States) if (s.m_Enabled) return true; return false; }

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in States) if (s.name == name) return s; return null; }
		}
		public IEnumerator GetEnumerator() { Advance(); return new List<AnimationState>(States).GetEnumerator(); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("AddClip: clip is null"); return; }
			Advance();
			RemoveClip(newName);
			m_Clips.Add(clip); m_ClipNames.Add(newName);
			States.Add(new AnimationState(this, clip, newName));
		}
		public void RemoveClip(string clipName)
		{
			int i = m_ClipNames.IndexOf(clipName);
			if (i < 0) return;
			m_Clips.RemoveAt(i); m_ClipNames.RemoveAt(i);
			States.RemoveAll(s => s.name == clipName);
		}

		public bool isPlaying { get { Advance(); return AnyEnabled(); } }
		public bool IsPlaying(string name) { Advance(); AnimationState s = this[name]; return s != null && s.m_Enabled; }

		// The default clip is always one of the states.
		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode)
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name, mode);
		}
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			Advance();
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in States)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.Finish();
			m_Queue.Clear();
			if (!state.m_Enabled) { state.m_Enabled = true; state.m_Time = state.speed < 0f ? state.length : 0f; }
			state.m_FadeOutAt = -1f;
			return true;
		}
		// Deprecated Unity 3 form.
		public bool Play(string animation, AnimationPlayMode mode)
		{
			if (mode == AnimationPlayMode.Queue) return PlayQueued(animation, QueueMode.CompleteOthers) != null;
			if (mode == AnimationPlayMode.Mix)
			{
				Advance();
				AnimationState state = this[animation];
				if (state == null) return false;
				if (!state.m_Enabled) { state.m_Enabled = true; state.m_Time = 0f; }
				return true;
			}
			return Play(animation, PlayMode.StopAll);
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		// The new state starts at once; the others of its layer keep running until the fade is over.
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Advance();
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			float end = Time.time + Math.Max(0f, fadeLength);
			foreach (AnimationState s in States)
			{
				if (s == state || !(mode == PlayMode.StopAll || s.layer == state.layer)) continue;
				if (fadeLength <= 0f) s.Finish();
				else if (s.m_Enabled && (s.m_FadeOutAt < 0f || s.m_FadeOutAt > end)) s.m_FadeOutAt = end;
			}
			m_Queue.Clear();
			if (!state.m_Enabled) { state.m_Enabled = true; state.m_Time = 0f; }
			state.m_FadeOutAt = -1f;
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			Advance();
			AnimationState state = this[animation];
			if (state == null) return null;
			if (queue == QueueMode.PlayNow || !AnyEnabled()) Play(animation, PlayMode.StopAll);
			else m_Queue.Add(animation);
			return state;
		}

		public void Stop() { Advance(); foreach (AnimationState s in States) s.Finish(); m_Queue.Clear(); }
	}
}
