// Stand-in for the engine's UnityEngine.Object: the base of every engine object, with instance ids,
// names, Destroy/Instantiate/FindObjectsOfType and Unity's "destroyed object == null" semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID = 1;

		[NonSerialized] internal int m_InstanceID;
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] string m_Name = "";

		public Object()
		{
			m_InstanceID = s_NextInstanceID++;
		}

		public string name
		{
			get { Component c = this as Component; return (object)c != null && (object)c.m_GameObject != null ? c.m_GameObject.name : m_Name; }
			set { Component c = this as Component; if ((object)c != null && (object)c.m_GameObject != null) c.m_GameObject.name = value; else m_Name = value ?? ""; }
		}

		public int GetInstanceID() { return m_InstanceID; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null) return false;
			return this == o;
		}

		public override int GetHashCode() { return m_InstanceID; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}

		// Called on the object when it is actually destroyed (GameObject and Component override it).
		internal virtual void DestroyInternal() { m_Destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			Component c = target as Component;
			if ((object)go == null && (object)c != null) go = c.gameObject;
			if ((object)go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			else target.m_DontDestroyOnLoad = true;
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.LiveObjects(type)) return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Engine.LiveObjects(type)).ToArray();
		}

		// ---- cloning ----

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)comp != null) go = comp.gameObject;
			if ((object)go == null)
			{
				// a plain asset (Material, Texture, TextAsset ...): a copy with its own id and its own collections
				Object copy = (Object)original.MemberwiseClone();
				copy.m_InstanceID = s_NextInstanceID++;
				copy.m_Destroyed = false;
				copy.m_DontDestroyOnLoad = false;
				Cloner.CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceComparer.Instance));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = Cloner.CloneHierarchy(go, position, rotation);
			return map[original];
		}

		// Unity-style copy of a hierarchy: every game object and component gets a fresh counterpart,
		// serialized fields are copied and references into the original hierarchy point at the copies.
		static class Cloner
		{
			public static Dictionary<Object, Object> CloneHierarchy(GameObject root, Vector3? position, Quaternion? rotation)
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
				Engine.BeginBatch();
				try
				{
					GameObject rootCopy = CreateObjects(root, null, map);
					rootCopy.name = root.name + "(Clone)";
					Transform t = rootCopy.transform;
					if (position.HasValue) t.position = position.Value;
					if (rotation.HasValue) t.rotation = rotation.Value;
					foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
					{
						if (pair.Key is Component && !(pair.Key is Transform))
							CopyFields(pair.Key, pair.Value, map);
					}
				}
				finally
				{
					Engine.EndBatch();
				}
				return map;
			}

			static GameObject CreateObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
			{
				GameObject copy = new GameObject(source.name);
				copy.tag = source.tag;
				copy.layer = source.layer;
				copy.m_ActiveSelf = source.m_ActiveSelf;
				map[source] = copy;
				Transform st = source.transform, ct = copy.transform;
				map[st] = ct;
				ct.SetParentRaw(parent);
				ct.localPosition = st.localPosition;
				ct.localRotation = st.localRotation;
				ct.localScale = st.localScale;
				foreach (Component c in source.m_Components)
				{
					if (c is Transform || c.m_Destroyed) continue;
					Component cc = (Component)Engine.CreateInstance(c.GetType());
					map[c] = cc;
					copy.AttachComponent(cc);
				}
				foreach (Transform child in new List<Transform>(st.m_Children))
					CreateObjects(child.gameObject, ct, map);
				return copy;
			}

			public static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
			{
				for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				{
					bool engineType = t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
						if (!engineType && !IsSerializedField(f)) continue;
						f.SetValue(target, CopyValue(f.GetValue(source), map, engineType, 0));
					}
				}
			}

			static bool IsSerializedField(FieldInfo f)
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
				return IsSerializableType(f.FieldType);
			}

			static bool IsSerializableType(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				if (typeof(Object).IsAssignableFrom(t)) return true;
				if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
				if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
				if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
				return t.IsDefined(typeof(SerializableAttribute), false);
			}

			static object CopyValue(object value, Dictionary<Object, Object> map, bool engineField, int depth)
			{
				// A null value stays null in the copy, even in a serialized array, List or
				// [Serializable] class field; Unity's serializer keeps no nulls for those, so a
				// clone made by the engine gets an empty array or list or a new default instance
				// instead.
				if (value == null) return null;
				Object o = value as Object;
				if ((object)o != null)
				{
					Object mapped;
					return map.TryGetValue(o, out mapped) ? mapped : o;
				}
				Type t = value.GetType();
				if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
				if (depth > 7) return null;
				Array array = value as Array;
				if (array != null)
				{
					Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineField, depth + 1), i);
					return copy;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList list = (IList)Activator.CreateInstance(t);
					foreach (object item in (IList)value) list.Add(CopyValue(item, map, engineField, depth + 1));
					return list;
				}
				if (engineField)
				{
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
					{
						IDictionary dict = (IDictionary)Activator.CreateInstance(t);
						foreach (DictionaryEntry e in (IDictionary)value) dict[e.Key] = CopyValue(e.Value, map, true, depth + 1);
						return dict;
					}
					return value;
				}
				if (!t.IsDefined(typeof(SerializableAttribute), false)) return null;
				object obj = Engine.CreateInstance(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				{
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !IsSerializedField(f)) continue;
						f.SetValue(obj, CopyValue(f.GetValue(value), map, false, depth + 1));
					}
				}
				return obj;
			}
		}
	}

	// Compares engine objects by reference (Object overrides ==/Equals with Unity's null rules).
	internal sealed class ReferenceComparer : IEqualityComparer<Object>
	{
		public static readonly ReferenceComparer Instance = new ReferenceComparer();
		public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
		public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
	}
}
