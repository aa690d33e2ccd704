// Stand-in for the value types and math helpers of the Unity 4 engine (UnityEngine):
// Vector2/3/4, Quaternion, Mathf, Bounds, Ray, Rect, Color, LayerMask, Random, Space.
// Same conventions and semantics as Unity: left-handed, Y up, Z forward, Euler order Z then X then Y, degrees.
using System;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	/// <summary>
	/// Only part of Unity's Vector2 is here: there is no + operator, no float * Vector2 form and no
	/// implicit conversion from Vector2 to Vector3, all of which the engine's Vector2 has.
	/// </summary>
	public struct Vector2
	{
		public const float kEpsilon = 1E-05f;
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public Vector2 normalized { get { Vector2 v = this; v.Normalize(); return v; } }
		public void Normalize() { float m = magnitude; if (m > kEpsilon) this = this / m; else this = zero; }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		public static float Angle(Vector2 from, Vector2 to) { return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override bool Equals(object other) { if (!(other is Vector2)) return false; Vector2 o = (Vector2)other; return x.Equals(o.x) && y.Equals(o.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public const float kEpsilon = 1E-05f;
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
		public float this[int i]
		{
			get { switch (i) { case 0: return x; case 1: return y; case 2: return z; } throw new IndexOutOfRangeException("Invalid Vector3 index!"); }
			set { switch (i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
		}
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		/// <summary>
		/// Unity's Vector3.back has no counterpart among these direction constants.
		/// </summary>
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return Normalize(this); } }
		public void Normalize() { this = Normalize(this); }
		public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > kEpsilon ? v / m : zero; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Angle(Vector3 from, Vector3 to) { return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		public static Vector3 ClampMagnitude(Vector3 v, float maxLength) { return v.sqrMagnitude > maxLength * maxLength ? v.normalized * maxLength : v; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
		// Spherical interpolation: direction is slerped, length is lerped (as Unity does).
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float la = a.magnitude, lb = b.magnitude;
			if (la < kEpsilon || lb < kEpsilon) return Lerp(a, b, t);
			Vector3 na = a / la, nb = b / lb;
			float dot = Mathf.Clamp(Dot(na, nb), -1f, 1f);
			float angle = (float)Math.Acos(dot) * t;
			Vector3 rel = nb - na * dot;
			if (rel.sqrMagnitude < 1E-12f)
			{
				if (dot > 0f) return Lerp(a, b, t);
				rel = Cross(na, Math.Abs(na.x) < 0.9f ? right : up);
			}
			rel.Normalize();
			Vector3 dir = na * (float)Math.Cos(angle) + rel * (float)Math.Sin(angle);
			return dir * (la + (lb - la) * t);
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		/// <summary>
		/// Only the Vector3 * float order is defined here; Unity also defines float * Vector3, so
		/// code written in that order does not compile against this stub.
		/// </summary>
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { if (!(other is Vector3)) return false; Vector3 o = (Vector3)other; return x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>
	/// Unity's Vector4 also has two- and three-value constructors, Dot, Lerp, normalized and
	/// arithmetic operators; only the four-value constructor, sqrMagnitude, subtraction and
	/// comparison exist here.
	/// </summary>
	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public float sqrMagnitude { get { return x * x + y * y + z * z + w * w; } }
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
		public static bool operator ==(Vector4 a, Vector4 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
		/// <summary>
		/// Equals goes through the tolerant == here, so components that differ by tiny amounts
		/// count as equal; Unity's Vector4.Equals compares each component exactly, as the Vector3
		/// and Color Equals in this file do.
		/// </summary>
		public override bool Equals(object other) { return other is Vector4 && this == (Vector4)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	/// <summary>
	/// Unity's Quaternion.Lerp, ToAngleAxis and SetFromToRotation have no counterpart in this stub.
	/// </summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v' = v + 2w(q x v) + 2 q x (q x v)
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		// Same value as Unity's acos(|dot|)*2, computed in a form that stays accurate for small angles.
		public static float Angle(Quaternion a, Quaternion b)
		{
			Quaternion d = new Quaternion(-a.x, -a.y, -a.z, a.w) * b;
			double v = Math.Sqrt((double)d.x * d.x + (double)d.y * d.y + (double)d.z * d.z);
			return (float)(2.0 * Math.Atan2(v, Math.Abs((double)d.w)) * (180.0 / Math.PI));
		}
		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n <= 0f) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 a = axis.normalized;
			if (a.sqrMagnitude == 0f) return identity;
			double h = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(h);
			return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h));
		}
		// Rotates z degrees around z, then x degrees around x, then y degrees around y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion n = Normalized(this);
				double x = n.x, y = n.y, z = n.z, w = n.w;
				double m00 = 1 - 2 * (y * y + z * z), m02 = 2 * (x * z + w * y);
				double m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m12 = 2 * (y * z - w * x);
				double m20 = 2 * (x * z - w * y), m22 = 1 - 2 * (x * x + y * y);
				double cx = Math.Sqrt(m02 * m02 + m22 * m22);
				double ex = Math.Atan2(-m12, cx), ey, ez;
				if (cx > 1E-6) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
				else { ey = Math.Atan2(-m20, m00); ez = 0; }   // gimbal lock: all yaw, no roll
				return new Vector3(Wrap360((float)(ex * Mathf.Rad2Deg)), Wrap360((float)(ey * Mathf.Rad2Deg)), Wrap360((float)(ez * Mathf.Rad2Deg)));
			}
			set { this = Euler(value); }
		}
		static float Wrap360(float a) { a = a % 360f; if (a < 0f) a += 360f; if (a >= 360f) a -= 360f; return a; }
		static Quaternion Normalized(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < 1E-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		// Rotation whose columns are the given orthonormal right/up/forward axes.
		static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f)
		{
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0f) { float s = (float)Math.Sqrt(tr + 1f) * 2f; q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
			else if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f; q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
			else if (m11 > m22) { float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f; q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
			else { float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f; q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
			return Normalized(q);
		}
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude == 0f)
			{
				Debug.Log("Look rotation viewing vector is zero");
				return identity;
			}
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-10f) return FromToRotation(Vector3.forward, f);
			r.Normalize();
			return FromAxes(r, Vector3.Cross(f, r), f);
		}
		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized, b = toDirection.normalized;
			if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f) return identity;
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1E-06f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
		}
		static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float d = Dot(a, b);
			if (d < 0f) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			float ka, kb;
			if (d > 0.9995f) { ka = 1f - t; kb = t; }
			else
			{
				double th = Math.Acos(d), s = Math.Sin(th);
				ka = (float)(Math.Sin((1 - t) * th) / s); kb = (float)(Math.Sin(t * th) / s);
			}
			return Normalized(new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb));
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f) return to;
			return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}
		public override bool Equals(object other) { if (!(other is Quaternion)) return false; Quaternion o = (Quaternion)other; return x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	/// <summary>
	/// Unity's Mathf also has Atan2, Round, RoundToInt, Sign, Approximately, Infinity and Epsilon,
	/// among others; none of them exist in this stub.
	/// </summary>
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp(float value, float min, float max) { if (value < min) value = min; else if (value > max) value = max; return value; }
		public static int Clamp(int value, int min, int max) { if (value < min) value = min; else if (value > max) value = max; return value; }
		public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
		public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
	}

	/// <summary>
	/// Unity's Bounds has a (center, size) constructor, a size property, Contains and Encapsulate;
	/// here a Bounds starts zeroed and can only be shaped through center, extents, min, max or
	/// SetMinMax.
	/// </summary>
	public struct Bounds
	{
		Vector3 m_Center, m_Extents;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		/// <summary>
		/// Equals uses the tolerant Vector3 == on center and extents, so nearly equal bounds are
		/// Equal here; Unity's Bounds.Equals compares them with the exact Vector3.Equals.
		/// </summary>
		public override bool Equals(object other) { return other is Bounds && this == (Bounds)other; }
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;
		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	/// <summary>
	/// Unity's Rect.center and Rect.Contains are absent from this stub.
	/// </summary>
	public struct Rect
	{
		float m_XMin, m_YMin, m_Width, m_Height;
		public Rect(float left, float top, float width, float height) { m_XMin = left; m_YMin = top; m_Width = width; m_Height = height; }
		public Rect(Rect source) { this = source; }
		public static Rect MinMaxRect(float left, float top, float right, float bottom) { return new Rect(left, top, right - left, bottom - top); }
		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public float xMin { get { return m_XMin; } set { float mx = xMax; m_XMin = value; m_Width = mx - m_XMin; } }
		public float yMin { get { return m_YMin; } set { float my = yMax; m_YMin = value; m_Height = my - m_YMin; } }
		public float xMax { get { return m_Width + m_XMin; } set { m_Width = value - m_XMin; } }
		public float yMax { get { return m_Height + m_YMin; } set { m_Height = value - m_YMin; } }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect && this == (Rect)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(left:{0:F2}, top:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public static bool operator ==(Color a, Color b) { return (Vector4)a == (Vector4)b; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public override bool Equals(object other) { if (!(other is Color)) return false; Color o = (Color)other; return r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a); }
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	/// <summary>
	/// Unity's LayerMask.LayerToName has no counterpart here, and SetLayerName is not part of the
	/// engine's API.
	/// </summary>
	public struct LayerMask
	{
		int m_Mask;
		// The project's layer table (Unity's Tags and Layers settings). Built-in layers are preset;
		// the host enters the project's user layers with SetLayerName.
		static readonly string[] s_LayerNames = new string[32];
		static LayerMask()
		{
			s_LayerNames[0] = "Default"; s_LayerNames[1] = "TransparentFX"; s_LayerNames[2] = "Ignore Raycast"; s_LayerNames[4] = "Water";
		}
		public static void SetLayerName(int layer, string name) { s_LayerNames[layer] = string.IsNullOrEmpty(name) ? null : name; }
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++) if (s_LayerNames[i] != null && s_LayerNames[i] == layerName) return i;
			return -1;
		}
	}

	public static class Random
	{
		/// <summary>
		/// Unity's Random.seed property is absent, so scripts cannot seed this stream; only Reset
		/// restarts it.
		/// </summary>
		static System.Random s_Rng = new System.Random(Environment.TickCount);
		// Engine.Reset starts the numbers over from one seed, so a run repeats what the run before it did.
		internal static void Reset() { s_Rng = new System.Random(0); }
		// [0, 1], both ends inclusive.
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// min inclusive, max exclusive; min returned when they are equal.
		public static int Range(int min, int max)
		{
			if (min < max) return min + s_Rng.Next(max - min);
			if (min > max) return min - s_Rng.Next(min - max);
			return min;
		}
		public static Vector2 insideUnitCircle
		{
			get { float t = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(value); return new Vector2(r * (float)Math.Cos(t), r * (float)Math.Sin(t)); }
		}
	}
}
