// Stand-in for the engine's UnityEngine.Resources and TextAsset: assets are files under a Resources
// folder (env UNITY_RESOURCES, default <app dir>/Resources where the build copies src/Resources), plus
// objects the host registers under a path (prefabs built in code). Missing -> null. A file's extension
// gives its type (art is a blank placeholder): X.prefab -> a blank prefab GameObject X (the text is not
// read), X.mat -> a Material X with the Diffuse shader, X.png -> a Texture2D X sized from the PNG header,
// anything else -> a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static string s_Folder;
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static string Folder
		{
			get
			{
				if (s_Folder == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
					s_Folder = string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Resources") : env;
				}
				return s_Folder;
			}
			set { s_Folder = value; s_Loaded.Clear(); }
		}

		// Makes an object (e.g. a prefab from Engine.CreatePrefab) loadable under a resource path.
		public static void Register(string path, Object asset) { s_Registered[Normalize(path)] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
			string key = Normalize(path);
			Object registered;
			if (s_Registered.TryGetValue(key, out registered) && registered && systemTypeInstance.IsInstanceOfType(registered)) return registered;
			Object asset;
			if (!s_Loaded.TryGetValue(key, out asset) || !asset)
			{
				string file = FindFile(key);
				if (file == null) return null;
				asset = AssetFromFile(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), File.ReadAllBytes(file));
				s_Loaded[key] = asset;
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		// The asset a file stands for, by its extension (also used for the entries of asset bundles).
		internal static Object AssetFromFile(string name, string extension, byte[] data)
		{
			Object asset;
			switch ((extension ?? "").ToLowerInvariant())
			{
				case ".prefab":
					return Engine.CreatePrefab(name, null);
				case ".mat":
					asset = new Material(Shader.Find("Diffuse"));
					break;
				case ".png":
					int w = 8, h = 8;
					if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
					{
						w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
						h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
					}
					asset = new Texture2D(w, h);
					break;
				default:
					asset = new TextAsset(data);
					break;
			}
			asset.name = name;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			return op;
		}

		static string Normalize(string path) { return path.Replace('\\', '/').Trim('/'); }

		static string FindFile(string key)
		{
			string full = Path.Combine(Folder, key.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(full);
			foreach (string f in Directory.GetFiles(dir))
			{
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")) return f;
			}
			return null;
		}

		internal static void Reset()
		{
			s_Registered.Clear();
			s_Loaded.Clear();
		}
	}

	// A text or binary file asset.
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

		public string text
		{
			get
			{
				// a UTF-8 byte order mark is not part of the text
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}
}
