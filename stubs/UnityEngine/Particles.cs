// Stand-in for the particle systems of the Unity 4 engine: the legacy ParticleEmitter and the
// Shuriken ParticleSystem. Nothing is drawn; emitters keep an honest
// count of live particles against Time.time (emission rate, energy = lifetime in seconds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		[NonSerialized] List<float> m_DeathTimes = new List<float>();
		[NonSerialized] GameTimeCursor m_Clock;
		[NonSerialized] float m_Carry;

		void Spawn(float birth)
		{
			m_DeathTimes.Add(birth + Random.Range(minEnergy, maxEnergy));
		}
		// Emits for the game time gone by since the last look and drops the particles that have died.
		void Advance()
		{
			if (m_DeathTimes == null) m_DeathTimes = new List<float>();
			float dt = m_Clock.Elapsed(), now = Time.time;
			if (dt > 0f && emit && gameObject.activeInHierarchy)
			{
				m_Carry += Random.Range(minEmission, maxEmission) * dt;
				int n = (int)m_Carry;
				m_Carry -= n;
				for (int i = 0; i < n; i++) Spawn(now - dt + dt * (i + 1) / n);
			}
			m_DeathTimes.RemoveAll(t => t <= now);
		}

		public void Emit() { Emit((int)Math.Round(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			Advance();
			for (int i = 0; i < count; i++) Spawn(Time.time);
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float playbackSpeed = 1f;
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_Time;
		[NonSerialized] GameTimeCursor m_Clock;

		// Sent by the engine when the component awakes.
		void Awake() { if (playOnAwake) Play(false); }

		void Advance()
		{
			float dt = m_Clock.Elapsed();
			if (m_Playing && dt > 0f)
			{
				m_Time += dt * playbackSpeed;
				if (!loop && m_Time >= duration + startDelay) m_Playing = false;
			}
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			Advance();
			if (!m_Playing) m_Time = 0f;
			m_Playing = true;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			Advance();
			m_Playing = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		List<ParticleSystem> Children()
		{
			List<ParticleSystem> list = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
			list.Remove(this);
			return list;
		}
	}
}
