// Stand-in for the engine's UnityEngine.PlayerPrefs: typed key/value preferences kept in a text file
// between runs (path from env UNITY_PLAYERPREFS, default ./PlayerPrefs.txt), one escaped entry a line:
// <type i|f|s> TAB <key> TAB <value>. Loaded on first use, written on every change and on Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_Path;
		static bool s_Loaded;

		// The file in use; setting it (tests) switches to that file and reloads from it on next use.
		public static string FilePath
		{
			// Unity keeps these values in platform storage such as the Windows registry or a plist
			// file, not in a text file chosen by an environment variable.
			get
			{
				if (s_Path == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
					s_Path = Path.GetFullPath(string.IsNullOrEmpty(env) ? "PlayerPrefs.txt" : env);
				}
				return s_Path;
			}
			set
			{
				s_Path = value == null ? null : Path.GetFullPath(value);
				s_Values.Clear();
				s_Loaded = false;
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v = Get(key); return v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v = Get(key); return v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v = Get(key); return v is string ? (string)v : defaultValue; }

		public static bool HasKey(string key) { Load(); return key != null && s_Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Load();
			if (key != null && s_Values.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Load();
			s_Values.Clear();
			Save();
		}

		public static void Save()
		{
			if (!s_Loaded) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				char type = pair.Value is int ? 'i' : pair.Value is float ? 'f' : 's';
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			string dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		/// <summary>
		/// Each change is written to the file at once, whereas Unity keeps changes in memory until
		/// Save or application quit.
		/// </summary>
		static void Set(string key, object value)
		{
			if (key == null) return;
			Load();
			s_Values[key] = value;
			Save();
		}

		static object Get(string key)
		{
			Load();
			object v;
			return key != null && s_Values.TryGetValue(key, out v) ? v : null;
		}

		static void Load()
		{
			if (s_Loaded) return;
			s_Loaded = true;
			s_Values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1) continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				switch (parts[0][0])
				{
					case 'i': int i; if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_Values[key] = i; break;
					case 'f': float f; if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) s_Values[key] = f; break;
					case 's': s_Values[key] = text; break;
				}
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
				char n = s[++i];
				sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return sb.ToString();
		}
	}
}
