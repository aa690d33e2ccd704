// Stand-in for the rendering side of the Unity 4 engine: Camera (with real projection math from its
// transform and the Screen size), Renderer family, Material/Shader/Texture, QualitySettings,
// StaticBatchingUtility, SystemInfo, iPhoneSettings and Gizmos. Values are held; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		float m_Aspect = -1f;

		public Camera() { s_Cameras.Add(this); }

		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		// Normalized viewport rectangle, clamped to [0,1] as Unity does.
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float x0 = Mathf.Clamp01(value.xMin), y0 = Mathf.Clamp01(value.yMin), x1 = Mathf.Clamp01(value.xMax), y1 = Mathf.Clamp01(value.yMax);
				m_Rect = Rect.MinMaxRect(x0, y0, Math.Max(x0, x1), Math.Max(y0, y1));
			}
		}
		public Rect pixelRect
		{
			get { float w = Screen.width, h = Screen.height; return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h); }
			set { float w = Screen.width, h = Screen.height; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
		}
		public float aspect
		{
			get { if (m_Aspect > 0f) return m_Aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
			set { m_Aspect = value; }
		}

		// The enabled cameras of active scene objects (not prefabs), in the order they were created.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				s_Cameras.RemoveAll(c => c == null);
				foreach (Camera c in s_Cameras)
					if (c.enabled && c.gameObject.activeInHierarchy) list.Add(c);
				return list.ToArray();
			}
		}
		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		// ---- projection: camera space is the transform's local space (x right, y up, z forward) ----

		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeightAt(local.z);
			float hw = hh * aspect;
			return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeightAt(position.z), hw = hh * aspect;
			Vector3 local = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		// Whether some camera sees it; nothing is drawn here, so it is a plain value the host may set.
		public bool isVisible;
		[NonSerialized] bool m_StaticBatched;
		public bool isPartOfStaticBatch { get { return m_StaticBatched; } internal set { m_StaticBatched = value; } }
		Material[] m_Materials = new Material[0];
		// materials this renderer made or was given as its own (a copy of the object owns none yet)
		[NonSerialized] List<Material> m_Owned = new List<Material>();

		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		// Like Unity, reading these gives the renderer its own copies of the materials it shares.
		public Material[] materials
		{
			get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
			set { sharedMaterials = value; foreach (Material m in m_Materials) Owned.Add(m); }
		}
		public Material material
		{
			get { if (m_Materials.Length == 0) return null; Own(0); return m_Materials[0]; }
			set { sharedMaterial = value; Owned.Add(value); }
		}
		List<Material> Owned { get { if (m_Owned == null) m_Owned = new List<Material>(); return m_Owned; } }
		void Own(int i)
		{
			Material m = m_Materials[i];
			if (m == null || Owned.Exists(o => ReferenceEquals(o, m))) return;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			m_Materials[i] = copy;
			Owned.Add(copy);
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public Color startColor = Color.white, endColor = Color.white;
		public void SetVertexCount(int count) { Array.Resize(ref m_Positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
			m_Positions[index] = position;
		}
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Shader : Object
	{
		// Shaders that exist in the build: Unity's built-in ones and any the host adds with Register.
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static Shader()
		{
			foreach (string n in new string[] {
				"Diffuse", "Specular", "Bumped Diffuse", "Bumped Specular", "VertexLit", "Parallax Diffuse", "Parallax Specular", "Decal", "Diffuse Detail",
				"Transparent/Diffuse", "Transparent/Specular", "Transparent/VertexLit", "Transparent/Bumped Diffuse", "Transparent/Bumped Specular", "Transparent/Cutout/Diffuse", "Transparent/Cutout/VertexLit",
				"Self-Illumin/Diffuse", "Self-Illumin/Specular", "Self-Illumin/VertexLit", "Reflective/Diffuse", "Reflective/Specular", "Reflective/VertexLit",
				"Particles/Additive", "Particles/Alpha Blended", "Particles/Multiply", "Particles/Additive (Soft)", "Particles/Alpha Blended Premultiply", "Particles/VertexLit Blended", "Particles/~Additive-Multiply",
				"Unlit/Texture", "Unlit/Transparent", "Unlit/Transparent Cutout", "Skybox", "RenderFX/Skybox", "GUI/Text Shader", "Sprites/Default", "Toon/Basic", "Toon/Lighted",
				"Mobile/Diffuse", "Mobile/VertexLit", "Mobile/VertexLit (Only Directional Lights)", "Mobile/Bumped Diffuse", "Mobile/Bumped Specular", "Mobile/Bumped Specular (1 Directional Light)",
				"Mobile/Unlit (Supports Lightmap)", "Mobile/Particles/Additive", "Mobile/Particles/Alpha Blended", "Mobile/Particles/Multiply", "Mobile/Particles/VertexLit Blended", "Mobile/Skybox" })
				Register(n);
		}
		Shader(string name) { this.name = name; }
		public static Shader Register(string name)
		{
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader(name); s_Shaders[name] = s; }
			return s;
		}
		public static Shader Find(string name)
		{
			Shader s;
			return name != null && s_Shaders.TryGetValue(name, out s) ? s : null;
		}
		/// <summary>
		/// The queue comes from the name prefix alone. Transparent/Cutout shaders get 3000 here,
		/// while in Unity their AlphaTest queue tag gives 2450.
		/// </summary>
		public int renderQueue { get { return name.StartsWith("Transparent") || name.StartsWith("Particles") || name.StartsWith("Mobile/Particles") ? 3000 : 2000; } }
	}

	public class Material : Object
	{
		Shader m_Shader;
		int m_RenderQueue = -1;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { m_Shader = shader; name = ""; }
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			name = source.name;
			CopyPropertiesFromMaterial(source);
			m_RenderQueue = source.m_RenderQueue;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); } set { m_RenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string propertyName, Color c) { m_Colors[propertyName] = c; }
		// Unset colours read as the built-in shaders' defaults: _Color white, _TintColor half grey.
		public Color GetColor(string propertyName)
		{
			Color c;
			if (m_Colors.TryGetValue(propertyName, out c)) return c;
			if (propertyName == "_Color") return Color.white;
			if (propertyName == "_TintColor") return new Color(0.5f, 0.5f, 0.5f, 0.5f);
			return new Color(0f, 0f, 0f, 0f);
		}
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Colors = new Dictionary<string, Color>(mat.m_Colors);
			m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
			m_Offsets = new Dictionary<string, Vector2>(mat.m_Offsets);
		}
	}

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		protected int m_Width, m_Height;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public virtual int width { get { return m_Width; } }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		public Texture2D(int width, int height)
		{
			m_Width = width; m_Height = height;
			m_Pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
	}

	// Static batching: the renderers of the given objects (or of everything below a root) become part of a
	// static batch; there are no meshes here to merge.
	public static class StaticBatchingUtility
	{
		/// <summary>
		/// staticBatchRoot is ignored and no geometry is merged; only the flag on each given
		/// object's own renderer is set. Unity merges the meshes and uses the root's transform as
		/// their reference.
		/// </summary>
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
		{
			foreach (GameObject go in gos)
			{
				Renderer r = go != null ? go.GetComponent<Renderer>() : null;
				if (r != null) r.isPartOfStaticBatch = true;
			}
		}
	}

	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public static class QualitySettings
	{
		static int s_Level = (int)QualityLevel.Fantastic;
		/// <summary>
		/// A fixed list of the six default level names, whereas Unity returns the levels configured
		/// for the project.
		/// </summary>
		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static QualityLevel currentLevel { get { return (QualityLevel)s_Level; } set { SetQualityLevel((int)value); } }
		public static void SetQualityLevel(int index) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	// Plain values describing the device; the host may set them (on this machine: a headless PC).
	public static class SystemInfo
	{
		public static string deviceName { get; set; } = Environment.MachineName;
		public static string graphicsDeviceName { get; set; } = "Null Device";
		/// <summary>
		/// Derived from a SHA-1 hash of machine and user name, so it differs between users on one
		/// machine, whereas Unity's identifier is per device.
		/// </summary>
		public static string deviceUniqueIdentifier { get; set; } = MakeDeviceId();
		static string MakeDeviceId()
		{
			using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
			{
				byte[] h = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	public static class iPhoneSettings
	{
		public static bool screenCanDarken { get; set; } = true;
	}

	// Editor-only debug drawing: holds the colour, draws nothing.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
