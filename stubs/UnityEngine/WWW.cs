// Stand-in for the engine's UnityEngine.WWW, WWWForm and AssetBundle. file:// URLs and
// local paths are read from disk; http(s) requests really go out through System.Net.Http to the URL given
// and isDone flips when the answer is in; "jar:file://<zip>!/<entry>" reads one entry of a zip file (an OBB).
// An asset bundle here is a zip file (or a folder) of named assets, or a single plain file; its assets are
// named after the entries and typed by their extension as Resources types files (see Resources.AssetFromFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient s_Http = new HttpClient();

		readonly string m_Url;
		volatile bool m_IsDone;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		string m_LocalPath;
		AssetBundle m_AssetBundle;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.contentType) { }

		WWW(string url, byte[] postData, string contentType)
		{
			m_Url = url ?? "";
			Uri uri;
			if (Uri.TryCreate(m_Url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				Engine.RequestStarted();
				Task.Run(() => Fetch(uri, postData, contentType));
			}
			else if (m_Url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase))
				ReadJarEntry(m_Url.Substring(4));
			else
				ReadLocal(uri != null && uri.IsFile ? uri.LocalPath : m_Url);
		}

		async Task Fetch(Uri uri, byte[] postData, string contentType)
		{
			try
			{
				HttpResponseMessage response;
				if (postData != null)
				{
					ByteArrayContent content = new ByteArrayContent(postData);
					content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					response = await s_Http.PostAsync(uri, content).ConfigureAwait(false);
				}
				else response = await s_Http.GetAsync(uri).ConfigureAwait(false);
				m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			m_IsDone = true;
			Engine.RequestFinished();
		}

		void ReadLocal(string path)
		{
			m_LocalPath = path;
			try
			{
				if (Directory.Exists(path)) m_Bytes = new byte[0];
				else m_Bytes = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				m_Error = "Couldn't open file " + path + ": " + e.Message;
			}
			m_IsDone = true;
		}

		// "jar:file://<archive>!/<entry>": an entry of a zip archive on disk (an Android OBB file is one).
		void ReadJarEntry(string archiveUrl)
		{
			int bang = archiveUrl.IndexOf("!/", StringComparison.Ordinal);
			string archive = bang < 0 ? archiveUrl : archiveUrl.Substring(0, bang);
			string entryName = bang < 0 ? "" : archiveUrl.Substring(bang + 2);
			Uri uri;
			if (Uri.TryCreate(archive, UriKind.Absolute, out uri) && uri.IsFile) archive = uri.LocalPath;
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(archive))
				{
					ZipArchiveEntry entry = zip.GetEntry(entryName);
					if (entry == null) m_Error = "Couldn't open file " + entryName + " in " + archive + ": no such entry";
					else
					{
						MemoryStream ms = new MemoryStream();
						using (Stream s = entry.Open()) s.CopyTo(ms);
						m_Bytes = ms.ToArray();
						m_LocalPath = entryName;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = "Couldn't open file " + archive + ": " + e.Message;
			}
			m_IsDone = true;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : 0f; } }
		public string error { get { return m_IsDone ? m_Error : null; } }

		public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// The image's size comes from a PNG header; anything else gives Unity's 8x8 "no image" texture.
		public Texture2D texture
		{
			get
			{
				if (m_Texture != null) return m_Texture;
				byte[] b = bytes;
				int w = 8, h = 8;
				if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
				{
					w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
					h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				}
				m_Texture = new Texture2D(w, h);
				return m_Texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!m_IsDone || m_Error != null) return null;
				if (m_AssetBundle == null) m_AssetBundle = AssetBundle.FromData(m_Bytes, m_LocalPath ?? m_Url);
				return m_AssetBundle;
			}
		}

		static internal string Escape(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}

	// Fields of a form post, sent url-encoded.
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		internal string contentType { get { return "application/x-www-form-urlencoded"; } }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.Escape(f.Key)).Append('=').Append(WWW.Escape(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		Object m_MainAsset;

		AssetBundle() { }

		internal static AssetBundle FromData(byte[] data, string source)
		{
			AssetBundle bundle = new AssetBundle();
			bundle.name = Path.GetFileNameWithoutExtension(source ?? "");
			if (source != null && Directory.Exists(source))
			{
				foreach (string f in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
					bundle.Add(Path.GetFileName(f), File.ReadAllBytes(f));
			}
			else if (data.Length >= 4 && data[0] == (byte)'P' && data[1] == (byte)'K' && data[2] == 3 && data[3] == 4)
			{
				// As in the engine, data that is no readable bundle gives no bundle.
				try
				{
					using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					{
						foreach (ZipArchiveEntry e in zip.Entries)
						{
							if (e.FullName.EndsWith("/")) continue;
							using (Stream s = e.Open())
							{
								MemoryStream ms = new MemoryStream();
								s.CopyTo(ms);
								bundle.Add(e.Name, ms.ToArray());
							}
						}
					}
				}
				catch (InvalidDataException)
				{
					return null;
				}
			}
			else bundle.Add(bundle.name + ".txt", data);
			return bundle;
		}

		// The entry's extension picks the asset's type as Resources does (.prefab, .mat, .png; else a TextAsset).
		void Add(string entryName, byte[] data)
		{
			string assetName = Path.GetFileNameWithoutExtension(entryName);
			Object asset = Resources.AssetFromFile(assetName, Path.GetExtension(entryName), data);
			m_Assets[assetName] = asset;
			if ((object)m_MainAsset == null) m_MainAsset = asset;
		}

		public Object mainAsset { get { return m_MainAsset; } }

		public bool Contains(string name) { return name != null && m_Assets.ContainsKey(name); }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			Object asset;
			if (name == null || !m_Assets.TryGetValue(name, out asset)) return null;
			return type == null || type.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
