// Stand-in for the audio side of the Unity 4 engine: AudioSource and AudioClip.
// No sound is made; sources keep honest play state against the audio clock (real time):
// a clip plays for its length divided by the pitch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		int m_Samples, m_Frequency = 44100;
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			if (channels < 1 || frequency < 1 || lengthSamples < 0) throw new ArgumentException("AudioClip.Create: invalid arguments");
			AudioClip c = new AudioClip();
			c.name = name; c.m_Samples = lengthSamples; c.m_Frequency = frequency;
			return c;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		float m_Pitch = 1f;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Position;      // clip position at m_RefClock
		[NonSerialized] double m_RefClock;
		[NonSerialized] List<double> m_OneShotEnds = new List<double>();

		// Sent by the engine: a source starts its clip when enabled and stops when disabled, as in Unity.
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }

		double Now { get { return Time.realtimeSinceStartup; } }

		// Brings the main clip's position up to now; a non-looping clip stops at its end.
		void Advance()
		{
			double now = Now;
			if (m_OneShotEnds == null) m_OneShotEnds = new List<double>();
			if (now < m_RefClock) { m_RefClock = now; m_OneShotEnds.Clear(); }   // the engine's clock was reset
			if (m_Playing)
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
		public bool isPlaying { get { Advance(); return m_Playing || m_OneShotEnds.Count > 0; } }

		public void Play()
		{
			Advance();
			if (clip == null) return;
			m_Position = 0f;
			m_Playing = true;
		}
		public void Stop() { Advance(); m_Playing = false; m_Position = 0f; m_OneShotEnds.Clear(); }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Advance();
			if (clip == null || m_Pitch == 0f) return;
			m_OneShotEnds.Add(Now + clip.length / Math.Abs(m_Pitch));
		}
	}
}
