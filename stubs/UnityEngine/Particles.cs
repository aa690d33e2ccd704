// Stand-in for the particle systems of the Unity 4 engine: the legacy ParticleEmitter (and its
// ellipsoid/mesh forms) and the Shuriken ParticleSystem. Nothing is drawn; emitters keep an honest
// count of live particles against Time.time (emission rate, energy = lifetime in seconds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public float emitterVelocityScale = 0.05f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		public bool useWorldSpace = true;
		public bool rndRotation;
		public float angularVelocity, rndAngularVelocity;
		bool m_Enabled = true;
		[NonSerialized] List<float> m_DeathTimes = new List<float>();
		[NonSerialized] GameTimeCursor m_Clock;
		[NonSerialized] float m_Carry;

		public bool enabled { get { return m_Enabled; } set { Advance(); m_Enabled = value; } }

		void Spawn(float birth)
		{
			m_DeathTimes.Add(birth + Random.Range(minEnergy, maxEnergy));
		}
		// Emits for the game time gone by since the last look and drops the particles that have died.
		void Advance()
		{
			if (m_DeathTimes == null) m_DeathTimes = new List<float>();
			float dt = m_Clock.Elapsed(), now = Time.time;
			if (dt > 0f && m_Enabled && emit && gameObject.activeInHierarchy)
			{
				m_Carry += Random.Range(minEmission, maxEmission) * dt;
				int n = (int)m_Carry;
				m_Carry -= n;
				for (int i = 0; i < n; i++) Spawn(now - dt + dt * (i + 1) / n);
			}
			m_DeathTimes.RemoveAll(t => t <= now);
		}

		public int particleCount { get { Advance(); return m_DeathTimes.Count; } }
		public void Emit() { Emit((int)Math.Round(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			Advance();
			for (int i = 0; i < count; i++) Spawn(Time.time);
		}
		public void ClearParticles() { Advance(); m_DeathTimes.Clear(); m_Carry = 0f; }
	}

	public class EllipsoidParticleEmitter : ParticleEmitter
	{
		public Vector3 ellipsoid = Vector3.one;
		public float minEmitterRange;
	}

	public class MeshParticleEmitter : ParticleEmitter { }

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f, startSpeed = 5f, startSize = 1f, startDelay;
		public Color startColor = Color.white;
		public float playbackSpeed = 1f;
		[NonSerialized] bool m_Playing, m_Paused;
		[NonSerialized] float m_Time;
		[NonSerialized] GameTimeCursor m_Clock;

		// Sent by the engine when the component awakes.
		void Awake() { if (playOnAwake) Play(false); }

		void Advance()
		{
			float dt = m_Clock.Elapsed();
			if (m_Playing && !m_Paused && dt > 0f)
			{
				m_Time += dt * playbackSpeed;
				if (!loop && m_Time >= duration + startDelay) m_Playing = false;
			}
		}

		public float time { get { Advance(); return m_Time; } set { Advance(); m_Time = value; } }
		public bool isPlaying { get { Advance(); return m_Playing && !m_Paused; } }
		public bool isPaused { get { Advance(); return m_Paused; } }
		public bool isStopped { get { Advance(); return !m_Playing; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			Advance();
			if (!m_Playing) m_Time = 0f;
			m_Playing = true; m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			Advance();
			m_Playing = false; m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		public void Pause() { Advance(); if (m_Playing) m_Paused = true; }
		public void Clear() { Advance(); }
		List<ParticleSystem> Children()
		{
			List<ParticleSystem> list = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
			list.Remove(this);
			return list;
		}
	}
}
