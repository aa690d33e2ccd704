// Stand-in for the engine's physics (UnityEngine.Physics, Collider family, Rigidbody, RaycastHit,
// Collision): a plain simulation. Colliders are axis-aligned boxes (spheres for raycasts and
// overlap tests of SphereColliders) taken from the transform; rigidbodies move each fixed step by velocity,
// forces and gravity, are pushed out of solid colliders they hit, and both sides get OnCollision*/OnTrigger*.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_Parent)
				{
					Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
					if ((object)rb != null) return rb;
				}
				return null;
			}
		}

		// world-space axis-aligned box of the collider
		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				GetBox(out min, out max);
				Bounds b = new Bounds();
				b.SetMinMax(min, max);
				return b;
			}
		}

		// local box before the transform is applied
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

		internal void GetBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c, s;
			LocalBox(out c, out s);
			Transform t = transform;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 w = t.TransformPoint(corner);
				min = Vector3.Min(min, w);
				max = Vector3.Max(max, w);
			}
		}

		internal bool IsLive { get { return !m_Destroyed && m_Enabled && m_GameObject.activeInHierarchy; } }

		// exact ray test against the shape; false or the entry distance and normal
		internal virtual bool IntersectRay(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 min, max;
			GetBox(out min, out max);
			return Physics.RayBox(origin, dir, min, max, out distance, out normal);
		}

		// the point of the world bounds nearest to the given point (the point itself when inside)
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Vector3 min, max;
			GetBox(out min, out max);
			return Vector3.Max(min, Vector3.Min(max, position));
		}

		internal virtual float DistanceTo(Vector3 point)
		{
			return (ClosestPointOnBounds(point) - point).magnitude;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (radius * 2f); }

		void World(out Vector3 c, out float r)
		{
			c = transform.TransformPoint(center);
			Vector3 ls = transform.lossyScale;
			r = radius * Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z)));
		}

		internal override bool IntersectRay(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 c;
			float r;
			World(out c, out r);
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, dir), cc = Vector3.Dot(m, m) - r * r;
			distance = 0f;
			normal = Vector3.zero;
			// no hit when moving away, or when the ray starts inside (as in Unity)
			if (cc <= 0f || b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = (origin + dir * distance - c).normalized;
			return true;
		}

		internal override float DistanceTo(Vector3 point)
		{
			Vector3 c;
			float r;
			World(out c, out r);
			return Math.Max(0f, (point - c).magnitude - r);
		}
	}

	/// <summary>
	/// Capsules are handled as their bounding box everywhere. LocalBox gives that box, and
	/// raycasts, overlap tests and contacts all use it. Unity tests the rounded capsule shape
	/// instead, so rays and contacts near a capsule's ends and edges can hit here where Unity would
	/// miss.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// 0 = X, 1 = Y, 2 = Z axis
		public int direction { get; set; } = 1;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			float d = radius * 2f, h = Math.Max(height, d);
			s = new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
		}
	}

	public class Rigidbody : Component
	{
		// below these speeds for kSleepSteps fixed steps a body falls asleep, as Unity's bodies do
		const float kSleepVelocity = 0.14f, kSleepAngularVelocity = 0.14f;
		const int kSleepSteps = 10;
		/// <summary>
		/// Angular drag is fixed at 0.05, the default of Unity's Rigidbody.angularDrag, and cannot
		/// be changed here because no angularDrag property exists.
		/// </summary>
		const float kAngularDrag = 0.05f;

		Vector3 m_Velocity, m_AngularVelocity;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		[NonSerialized] Vector3 m_Force, m_Impulse, m_Torque;
		[NonSerialized] bool m_Sleeping;
		[NonSerialized] int m_StillSteps;

		// setting a velocity wakes the body
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; if (value != Vector3.zero) WakeUp(); } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; if (value != Vector3.zero) WakeUp(); } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			WakeUp();
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_Force += force; break;
				case ForceMode.Acceleration: m_Force += force * m; break;
				case ForceMode.Impulse: m_Impulse += force / m; break;
				case ForceMode.VelocityChange: m_Impulse += force; break;
			}
		}

		void AddTorque(Vector3 torque, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			if (mode == ForceMode.Force) m_Torque += torque;
			else if (mode == ForceMode.Acceleration) m_Torque += torque * m;
			else m_AngularVelocity += mode == ForceMode.Impulse ? torque / m : torque;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }

		// force falls off linearly with distance; the upwards modifier lowers the apparent explosion centre
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 centre = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 dir = transform.position - centre;
			float dist = dir.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 1e-5f ? dir / dist : Vector3.up) * (explosionForce * scale), mode);
		}

		public bool IsSleeping() { return m_Sleeping; }

		internal void WakeUp() { m_Sleeping = false; m_StillSteps = 0; }

		internal void Integrate(float dt)
		{
			if (isKinematic || m_Sleeping)
			{
				m_Force = m_Impulse = m_Torque = Vector3.zero;
				return;
			}
			float m = mass > 0f ? mass : 1f;
			Vector3 v = m_Velocity + m_Impulse + m_Force * (dt / m);
			if (useGravity) v += Physics.gravity * dt;
			v *= Math.Max(0f, 1f - drag * dt);
			Vector3 w = (m_AngularVelocity + m_Torque * (dt / m)) * Math.Max(0f, 1f - kAngularDrag * dt);
			m_Force = m_Impulse = m_Torque = Vector3.zero;
			RigidbodyConstraints c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			m_Velocity = v;
			m_AngularVelocity = w;
			Transform t = transform;
			t.position += v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 1e-6f) t.rotation = Quaternion.AngleAxis(angle, w.normalized) * t.rotation;
		}

		// after the contacts of a step: a body that has come to rest goes to sleep
		internal void UpdateSleep()
		{
			if (isKinematic || m_Sleeping) return;
			if (m_Velocity.magnitude < kSleepVelocity && m_AngularVelocity.magnitude < kSleepAngularVelocity)
			{
				if (++m_StillSteps >= kSleepSteps)
				{
					m_Sleeping = true;
					m_Velocity = m_AngularVelocity = Vector3.zero;
				}
			}
			else m_StillSteps = 0;
		}

		// a contact pushed the body out of another collider: it loses the speed going into it
		internal void Push(Vector3 offset)
		{
			transform.position += offset;
			Vector3 n = offset.normalized;
			float into = Vector3.Dot(m_Velocity, n);
			if (into < 0f) m_Velocity -= n * into;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return (object)m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return (object)m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	// What one side of a collision learns about the other side.
	public class Collision
	{
		/// <summary>
		/// Carries only the other collider. Unlike Unity's Collision, it has no contact points,
		/// relative velocity, collider, rigidbody or transform members.
		/// </summary>
		internal Collider m_Other;

		public GameObject gameObject { get { return (object)m_Other != null ? m_Other.gameObject : null; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// pairs in contact after the last step -> trigger or collision
		static Dictionary<long, bool> s_Contacts = new Dictionary<long, bool>();
		static readonly Dictionary<long, Collider[]> s_ContactColliders = new Dictionary<long, Collider[]>();

		static long Key(Object a, Object b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { int t = x; x = y; y = t; }
			return ((long)x << 32) | (uint)y;
		}

		internal static void Reset()
		{
			s_Contacts.Clear();
			s_ContactColliders.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		static List<Collider> LiveColliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Engine.LiveObjects(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		// ---- queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = new RaycastHit();
			if (hits.Length == 0) return false;
			hitInfo = hits[0];
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }

		// every collider hit along the ray, nearest first
		internal static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				RaycastHit hit;
				if (RayTest(c, origin, direction, distance, out hit)) hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		internal static bool RayTest(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude < 0.5f) return false;
			float d;
			Vector3 n;
			if (!c.IntersectRay(origin, dir, out d, out n) || d > maxDistance) return false;
			hit.m_Collider = c;
			hit.distance = d;
			hit.point = origin + dir * d;
			hit.normal = n;
			return true;
		}

		// slab test of a ray against a box; the entry distance and face normal
		internal static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i], d = dir[i], lo = min[i], hi = max[i];
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi) { distance = 0f; normal = Vector3.zero; return false; }
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float s = -1f;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) { distance = 0f; normal = Vector3.zero; return false; }
			}
			distance = tmin;
			normal = Vector3.zero;
			// as in Unity, a ray that starts inside a collider does not hit it
			if (axis < 0) return false;
			normal[axis] = sign;
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in LiveColliders(layerMask))
				if (c.DistanceTo(position) <= radius) list.Add(c);
			return list.ToArray();
		}

		// ---- simulation (called by the Engine each fixed step) ----

		internal static void Step(float dt)
		{
			foreach (Object o in Engine.LiveObjects(typeof(Rigidbody)))
			{
				Rigidbody rb = (Rigidbody)o;
				rb.Integrate(dt);
			}
			DetectContacts();
			foreach (Object o in Engine.LiveObjects(typeof(Rigidbody))) ((Rigidbody)o).UpdateSleep();
		}

		/// <summary>
		/// Every collider, SphereColliders included, meets the others only as its world
		/// axis-aligned box. Rotated or round shapes therefore touch earlier than Unity's exact
		/// shapes would.
		/// </summary>
		static void DetectContacts()
		{
			List<Collider> all = LiveColliders(AllLayers);
			Vector3[] mins = new Vector3[all.Count], maxs = new Vector3[all.Count];
			Rigidbody[] bodies = new Rigidbody[all.Count];
			for (int i = 0; i < all.Count; i++)
			{
				all[i].GetBox(out mins[i], out maxs[i]);
				bodies[i] = all[i].attachedRigidbody;
			}
			Dictionary<long, bool> now = new Dictionary<long, bool>();
			List<KeyValuePair<string, Collider[]>> messages = new List<KeyValuePair<string, Collider[]>>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Rigidbody a = bodies[i], b = bodies[j];
					if ((object)a == null && (object)b == null) continue;
					if (ReferenceEquals(a, b)) continue;
					if (!Overlap(mins[i], maxs[i], mins[j], maxs[j])) continue;
					Collider ci = all[i], cj = all[j];
					long key = Key(ci, cj);
					bool trigger = ci.isTrigger || cj.isTrigger;
					if (!trigger)
					{
						// solid contact needs a body that is moved by the physics
						bool dynA = (object)a != null && !a.isKinematic, dynB = (object)b != null && !b.isKinematic;
						if (!dynA && !dynB) continue;
						Separate(ci, cj, a, b, dynA, dynB, mins[i], maxs[i], mins[j], maxs[j]);
					}
					now[key] = trigger;
					s_ContactColliders[key] = new Collider[] { ci, cj };
					bool was;
					string stage = s_Contacts.TryGetValue(key, out was) ? "Stay" : "Enter";
					messages.Add(new KeyValuePair<string, Collider[]>((trigger ? "OnTrigger" : "OnCollision") + stage, new Collider[] { ci, cj }));
				}
			}
			foreach (KeyValuePair<long, bool> old in s_Contacts)
			{
				if (now.ContainsKey(old.Key)) continue;
				Collider[] pair = s_ContactColliders[old.Key];
				s_ContactColliders.Remove(old.Key);
				if (!pair[0].IsLive || !pair[1].IsLive) continue;
				messages.Add(new KeyValuePair<string, Collider[]>((old.Value ? "OnTrigger" : "OnCollision") + "Exit", pair));
			}
			s_Contacts = now;
			foreach (KeyValuePair<string, Collider[]> m in messages)
			{
				Deliver(m.Key, m.Value[0], m.Value[1]);
				Deliver(m.Key, m.Value[1], m.Value[0]);
			}
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
		}

		// pushes the moving side(s) out along the axis of least penetration and stops them moving inwards
		static void Separate(Collider ci, Collider cj, Rigidbody a, Rigidbody b, bool dynA, bool dynB, Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			// Resolution only moves bodies apart and removes their speed into each other.
			// Tangential speed is kept and nothing bounces, whereas Unity applies the friction and
			// bounciness of physic materials.
			int axis = 0;
			float depth = float.MaxValue, sign = 1f;
			for (int k = 0; k < 3; k++)
			{
				float push = bmax[k] - amin[k];   // move a in + direction
				float pull = amax[k] - bmin[k];   // move a in - direction
				if (push < depth) { depth = push; axis = k; sign = 1f; }
				if (pull < depth) { depth = pull; axis = k; sign = -1f; }
			}
			Vector3 n = Vector3.zero;
			n[axis] = sign;   // normal pointing from j towards i
			float shareA = dynA && dynB ? 0.5f : dynA ? 1f : 0f;
			// a sleeping body stays put against something at rest, and is woken by a body moving into it
			if (dynA && dynB)
			{
				if (a.IsSleeping() && !b.IsSleeping()) { a.WakeUp(); }
				else if (b.IsSleeping() && !a.IsSleeping()) { b.WakeUp(); }
			}
			if (dynA && !a.IsSleeping()) a.Push(n * (depth * shareA));
			if (dynB && !b.IsSleeping()) b.Push(-n * (depth * (1f - shareA)));
		}

		static void Deliver(string message, Collider self, Collider other)
		{
			if (self.m_Destroyed || other.m_Destroyed) return;
			object arg = other;
			if (message.StartsWith("OnCollision")) arg = new Collision { m_Other = other };
			GameObject target = self.gameObject;
			target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if ((object)body != null && !ReferenceEquals(body.gameObject, target) && !body.m_Destroyed)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
