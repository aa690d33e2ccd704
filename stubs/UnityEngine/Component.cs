// Stand-in for the engine's UnityEngine.Component and UnityEngine.Behaviour: something attached to a
// game object, forwarding lookups and messages to it; a Behaviour can be switched on and off.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Component passes tag, component lookups, shortcut properties and SendMessage straight to its
	/// GameObject, and hands destruction to Engine.DestroyComponent. Behaviour's enabled setter
	/// calls Engine only when the value changes, and Engine may then send OnEnable or OnDisable.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		// lifecycle bookkeeping of the engine
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_EnableSent;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return (object)m_GameObject != null ? m_GameObject.m_Transform : null; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }

		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

		internal override void DestroyInternal()
		{
			Engine.DestroyComponent(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.BehaviourEnabledChanged(this);
			}
		}
	}
}
