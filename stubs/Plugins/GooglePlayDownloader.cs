// Stand-in for the Google Play APK-expansion (OBB) downloader plug-in and the game's OBB progress
// helper. The expansion folder comes from the setting ExpansionFilePath (env var OBB_EXPANSION_PATH);
// the main/patch files are "main.*.obb" / "patch.*.obb" in it. FetchOBB only records the request.
using System;
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	public static string ExpansionFilePath = Environment.GetEnvironmentVariable("OBB_EXPANSION_PATH");
	/// <summary>How often the game asked for the expansion files to be downloaded.</summary>
	public static int FetchRequests;

	public static string GetExpansionFilePath()
	{
		return ExpansionFilePath;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return FindObb(expansionFilePath, "main.*.obb");
	}

	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return FindObb(expansionFilePath, "patch.*.obb");
	}

	public static void FetchOBB()
	{
		FetchRequests++;
		Debug.Log("GooglePlayDownloader - download of the expansion files requested.");
	}

	private static string FindObb(string folder, string pattern)
	{
		if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
		{
			return null;
		}
		string[] files = Directory.GetFiles(folder, pattern);
		Array.Sort(files, StringComparer.Ordinal);
		return files.Length > 0 ? files[files.Length - 1] : null;
	}
}

/// <summary>Progress screen shown while the OBB asset bundles load the first time.</summary>
public class AndroidOBBLoaderHelper : MonoBehaviour
{
	public static AndroidOBBLoaderHelper m_Instance;
	public float m_Progress;
	public float m_Total;

	void Awake()
	{
		m_Instance = this;
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	public void ShowInfo(float progress, float total)
	{
		m_Progress = progress;
		m_Total = total;
	}

	public void DestroyMe()
	{
		m_Instance = null;
		Destroy(gameObject);
	}
}
