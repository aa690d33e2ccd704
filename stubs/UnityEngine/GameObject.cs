// Stand-in for the engine's UnityEngine.GameObject: a named, tagged, layered holder of components
// (its Transform first), with hierarchical activation, component lookup, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_IsPrefab;
		[NonSerialized] string m_Tag = "Untagged";
		[NonSerialized] int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.RegisterGameObject(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_Tag; }
			// Null or empty becomes "Untagged", and any other string is stored as given, whereas
			// Unity throws when the tag is not defined in the tag manager.
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer
		{
			get { return m_Layer; }
			set
			{
				if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
				m_Layer = value;
			}
		}

		// ---- activation ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				// a prefab (Engine.CreatePrefab) is an asset: never active in a scene
				Transform t = m_Transform;
				for (; ; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf) return false;
					if ((object)t.m_Parent == null) break;
				}
				return !m_Destroyed && !t.m_GameObject.m_IsPrefab;
			}
		}

		// Unity 3 style property: reading gives the hierarchical state, writing is SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value) return;
			Engine.ChangeActivation(this, delegate { m_ActiveSelf = value; });
		}

		// Unity 3 style: sets the active flag of this object and of every child below it.
		public void SetActiveRecursively(bool state)
		{
			if (m_Destroyed) return;
			Engine.ChangeActivation(this, delegate { SetSelfRecursively(this, state); });
		}

		static void SetSelfRecursively(GameObject go, bool state)
		{
			go.m_ActiveSelf = state;
			foreach (Transform child in go.m_Transform.m_Children) SetSelfRecursively(child.m_GameObject, state);
		}

		// ---- components ----

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.RegisterComponent(c);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform)) return m_Transform;
			foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type named by RequireComponent is checked and added here, while
				// Unity's RequireComponent can name up to three types and adds each one that is
				// missing.
				Type req = ((RequireComponent)attr).m_Type0;
				if (req != null && GetComponent(req) == null) AddComponent(req);
			}
			Component c = (Component)Engine.CreateInstance(componentType);
			Engine.BeginBatch();
			try { AttachComponent(c); }
			finally { Engine.EndBatch(); }
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: script '" + className + "' couldn't be found");
				return null;
			}
			return AddComponent(t);
		}

		internal static bool Matches(Component c, Type type)
		{
			return !c.m_Destroyed && type.IsInstanceOfType(c);
		}

		internal static bool MatchesName(Component c, string typeName)
		{
			return !c.m_Destroyed && c.GetType().Name == typeName;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (Matches(c, type)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (MatchesName(c, type)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components) if (Matches(c, typeof(T))) list.Add((T)(object)c);
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			return FindInChildren(this, type, false);
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		// active flags from the object up to its root (a prefab's own hierarchy counts as active here)
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		static Component FindInChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.ActiveChain) return null;
			foreach (Component c in go.m_Components) if (Matches(c, type)) return c;
			foreach (Transform child in go.m_Transform.m_Children)
			{
				Component found = FindInChildren(child.m_GameObject, type, includeInactive);
				if ((object)found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(this, typeof(T), includeInactive, list, true);
			T[] result = new T[list.Count];
			for (int i = 0; i < result.Length; i++) result[i] = (T)(object)list[i];
			return result;
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list, bool isRoot)
		{
			// without includeInactive, objects that are switched off (or below one that is) are skipped
			if (!includeInactive && (isRoot ? !go.ActiveChain : !go.m_ActiveSelf)) return;
			foreach (Component c in go.m_Components) if (Matches(c, type)) list.Add(c);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectInChildren(child.m_GameObject, type, includeInactive, list, false);
		}

		// ---- shortcuts to common components ----

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		// ---- messages ----

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- finding ----

		// Finds an active game object by name, or by a path such as "a/b/c" ("/a/b" anchors at a root).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool anchored = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = (object)t != null && t.name == parts[i];
				}
				if (ok && anchored && (object)t.m_Parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}

		internal override void DestroyInternal()
		{
			Engine.DestroyGameObject(this);
		}
	}
}
