// Stand-in for the audio side of the Unity 4 engine: AudioSource, AudioClip and AudioListener.
// No sound is made; sources keep honest play state against the audio clock (real time, which
// stops while AudioListener.pause is set): a clip plays for its length divided by the pitch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		int m_Samples, m_Channels = 1, m_Frequency = 44100;
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public bool isReadyToPlay { get { return true; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			if (channels < 1 || frequency < 1 || lengthSamples < 0) throw new ArgumentException("AudioClip.Create: invalid arguments");
			AudioClip c = new AudioClip();
			c.name = name; c.m_Samples = lengthSamples; c.m_Channels = channels; c.m_Frequency = frequency;
			return c;
		}
	}

	public class AudioListener : Behaviour
	{
		static float s_Volume = 1f;
		static bool s_Paused;
		static double s_PausedAt, s_PausedTotal;
		public static float volume { get { return s_Volume; } set { s_Volume = value; } }
		public static bool pause
		{
			get { return s_Paused; }
			set
			{
				if (value == s_Paused) return;
				double now = Time.realtimeSinceStartup;
				if (value) s_PausedAt = now; else s_PausedTotal += now - s_PausedAt;
				s_Paused = value;
			}
		}
		// Seconds of unpaused audio time since start-up.
		internal static double Clock { get { return (s_Paused ? s_PausedAt : Time.realtimeSinceStartup) - s_PausedTotal; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		float m_Pitch = 1f;
		[NonSerialized] bool m_Playing, m_Paused;
		[NonSerialized] float m_Position;      // clip position at m_RefClock
		[NonSerialized] double m_RefClock;
		[NonSerialized] List<double> m_OneShotEnds = new List<double>();

		// Sent by the engine: a source starts its clip when enabled and stops when disabled, as in Unity.
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }

		double Now { get { return ignoreListenerPause ? Time.realtimeSinceStartup : AudioListener.Clock; } }

		// Brings the main clip's position up to now; a non-looping clip stops at its end.
		void Advance()
		{
			double now = Now;
			if (m_OneShotEnds == null) m_OneShotEnds = new List<double>();
			if (now < m_RefClock) { m_RefClock = now; m_OneShotEnds.Clear(); }   // the engine's clock was reset
			if (m_Playing && !m_Paused)
			{
				m_Position += (float)(now - m_RefClock) * m_Pitch;
				float len = clip != null ? clip.length : 0f;
				if (m_Position >= len)
				{
					if (loop && len > 0f) m_Position = Mathf.Repeat(m_Position, len);
					else { m_Playing = false; m_Position = 0f; }
				}
			}
			m_RefClock = now;
			m_OneShotEnds.RemoveAll(end => end <= now);
		}

		public float pitch { get { return m_Pitch; } set { Advance(); m_Pitch = value; } }
		public float time
		{
			get { Advance(); return m_Position; }
			set { Advance(); m_Position = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
		}
		public bool isPlaying { get { Advance(); return (m_Playing && !m_Paused) || m_OneShotEnds.Count > 0; } }

		public void Play()
		{
			Advance();
			if (clip == null) return;
			if (!m_Paused) m_Position = 0f;
			m_Playing = true; m_Paused = false;
		}
		public void Stop() { Advance(); m_Playing = false; m_Paused = false; m_Position = 0f; m_OneShotEnds.Clear(); }
		public void Pause() { Advance(); if (m_Playing) m_Paused = true; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Advance();
			if (clip == null || m_Pitch == 0f) return;
			m_OneShotEnds.Add(Now + clip.length / Math.Abs(m_Pitch));
		}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource s = go.AddComponent<AudioSource>();
			s.clip = clip; s.volume = volume;
			s.Play();
			Destroy(go, clip.length);
		}
	}
}
