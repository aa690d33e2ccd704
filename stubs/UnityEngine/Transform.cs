// Stand-in for the engine's UnityEngine.Transform: position, rotation and scale of a game object,
// relative to its parent, and the parent/child hierarchy itself.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		[NonSerialized] Vector3 m_LocalPosition = Vector3.zero;
		[NonSerialized] Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		// ---- local pose ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		// ---- world pose ----

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		// ---- space conversion ----

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return (object)m_Parent == null ? w : m_Parent.TransformPoint(w);
		}

		/// <summary>
		/// InverseTransformPoint here and TransformDirection below are internal in this stub, while
		/// Unity makes both public, so code outside this assembly cannot call them.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = (object)m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		internal Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		// ---- movement ----

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position += translation;
			else position += TransformDirection(translation);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		// re-parents, keeping the world pose as the parent setter does
		internal void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, m_Parent)) return;
			for (Transform t = newParent; (object)t != null; t = t.m_Parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Setting the parent of a transform to itself or a child is not allowed"); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Engine.ChangeActivation(m_GameObject, delegate { SetParentRaw(newParent); });
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = (object)m_Parent == null ? Vector3.one : m_Parent.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		internal void SetParentRaw(Transform newParent)
		{
			if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = newParent;
			if ((object)newParent != null) newParent.m_Children.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }
		public int GetChildCount() { return m_Children.Count; }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		// Finds a child by name, or a descendant by a path such as "a/b/c".
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in t.m_Children)
					if (child.name == part) { next = child; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator()
		{
			// Enumerates a copy of the child list, so children added, removed or re-parented
			// inside a foreach don't change what the loop visits; Unity's enumerator instead reads
			// the live child list by index on each step.
			return new List<Transform>(m_Children).GetEnumerator();
		}

		internal override void DestroyInternal()
		{
			Debug.LogError("Destroying the transform component is not allowed.");
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
