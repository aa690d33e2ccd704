using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AssetTests
{
	[Fact]
	public void SceneBundlesLoadFromALocalFolderAndTheirAssetsComeBeforeResources()
	{
		TestGame.Start();
		string folder = TempFolder();
		// the menu's own bundle as a folder, the resources bundle as a zip; the datalog's is missing
		Directory.CreateDirectory(Path.Combine(folder, "010_MainMenu.unity3d"));
		File.WriteAllBytes(Path.Combine(folder, "010_MainMenu.unity3d", "MenuBackground.png"), Png(32, 16));
		File.WriteAllBytes(Path.Combine(folder, "070_Resources.unity3d"), Zip("Crate.png", Png(64, 64), "Skin_Desert.mat", new byte[0]));
		jalvibexAssetBundle[] table = BundlesAt(new Uri(folder + "/").AbsoluteUri);
		Texture2D inResources = new Texture2D(4, 4);
		Resources.Register("Textures/Crate", inResources);
		Resources.Register("Textures/Grass", inResources);
		List<string> errors = new List<string>();
		Action<LogType, string> listen = (type, text) => { if (type == LogType.Error) errors.Add(text); };
		Debug.LogWritten += listen;
		try
		{
			jalvibexAssetBundleManager manager = jalvibexAssetBundleManager.m_Instance;
			bool? loaded = null;
			manager.LoadAssetBundlesForScene("Menu_Main", ok => loaded = ok);
			Assert.Equal(2f, manager.GetTotalAssetBundlesToLoad());
			Assert.Equal(2f, manager.GetCurrentAssetBundleProgress());
			Assert.True(Engine.RunUntil(() => loaded != null, 10));
			Assert.True(loaded.Value);
			Assert.Equal(0f, manager.GetTotalAssetBundlesToLoad());
			Assert.Equal(32, ((Texture2D)table[0].m_DownloadedAssetBundle.Load("MenuBackground")).width);

			// the resources bundle answers first, by bare name; what it lacks comes from Resources
			Texture crate = (Texture)jalvibexAssetBundleResources.Load("Textures/Crate", typeof(Texture));
			Assert.Equal(64, crate.width);
			Assert.IsType<Material>(jalvibexAssetBundleResources.Load("Hangar/Skin_Desert", typeof(Material)));
			Assert.Same(inResources, jalvibexAssetBundleResources.Load("Textures/Grass", typeof(Texture)));
			Assert.Empty(errors);

			// a missing bundle is logged and flagged, and its request is answered with false
			loaded = null;
			manager.LoadAssetBundlesForScene("Menu_Datalog", ok => loaded = ok);
			Engine.Step(5);
			Assert.False(loaded);
			Assert.True(table[5].m_BundleDownloadedWithError);
			Assert.Contains(errors, e => e.Contains("[060_Datalog]") && e.Contains("060_Datalog.unity3d"));
		}
		finally
		{
			Debug.LogWritten -= listen;
			BundlesAt(null);
		}
	}

	[Fact]
	public void TheGirlModelChosenInTheHangarIsTheModelOfTheHumansInALevel()
	{
		TestGame.StartToMainMenu();
		// what the hangar keeps once the cheerleader is bought and chosen
		GameManager.Instance.IsUsingCheerleader = true;
		Level.LaunchFromMenu();
		Assert.Equal(3, Humans().Length);
		foreach (GameObject container in Humans())
		{
			Transform human = container.transform.Find("Human");
			Assert.NotNull(human.Find("human_cheerleader_prefab(Clone)"));
			Assert.Equal("CheerleaderDeathFX", human.GetComponent<enemy>().deathFX.name);
		}
	}

	[Fact]
	public void TheMKeyAndTheTHDButtonsSwitchTheUnitsBetweenHighAndLowDetailModels()
	{
		Level.StartAndPlay();
		Assert.True(Engine.RunUntil(() => Level.Spawned(Util.UnitType.Alien).Count > 0, 30 * 10));
		Transform alien = Level.Spawned(Util.UnitType.Alien)[0].transform;
		GameObject high = alien.Find("HighResModel").gameObject, low = alien.Find("LowResModel").gameObject;
		Assert.True(high.activeSelf);
		Assert.False(low.activeSelf);
		// the humans of a level that is not a THD one wear the low detail hazmat suit
		Assert.NotNull(Humans()[0].transform.Find("Human/BiohazardHuman-LOW_prefab(Clone)"));

		Program.Run("press M");
		Engine.Step(1);
		Assert.False(high.activeSelf);
		Assert.True(low.activeSelf);
		Assert.Same(low.GetComponent<Animation>(), alien.GetComponent<SteeringAgentComponent>().Anim);
		Assert.Equal(QualityLevel.Simple, QualitySettings.currentLevel);
		Program.Run("tap btnEnableTHD");
		Engine.Step(1);
		Assert.True(high.activeSelf);
		Assert.False(low.activeSelf);
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
	}

	[Fact]
	public void TheMenuFrameTakesItsLargeTextureOnAWideScreenAndTheDatalogsSkinButtonGoesOverTheBoughtSkins()
	{
		int width = Screen.width, height = Screen.height;
		Screen.SetResolution(2048, 1536, false);
		try
		{
			TestGame.StartToMainMenu();
			Menu.Tap("btnOptions");
			Engine.Step(1);
			Assert.Equal("MenuFrame@2x", TestGame.Find<Renderer>("Frame").sharedMaterial.mainTexture.name);
		}
		finally
		{
			Screen.SetResolution(width, height, false);
		}

		// a hazmat skin bought in the hangar (what it keeps), then the datalog's civilian
		SecurePlayerPrefs.SetInt(Util.GetSkinBoughtPlayerPrefsString(Util.SkinCategory.HazmatSkin, Util.SkinType.Jungle), 1);
		Menu.Tap("btnOptionsBack");
		Menu.Tap("btnDatalog");
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Menu_Datalog" && !rzr_LevelLoadManager.Instance.IsLoadingLevel, 300));
		Menu.Tap("btnDatalogHumanity");
		Engine.Step(1);
		Func<string> shown = () => TestGame.Find<Renderer>("ModelHAZMAT").sharedMaterial.name;
		Assert.Equal("HazmatSkin_Standard(Clone)", shown());
		Menu.Tap("btnDatalogSkinHAZMAT");
		Assert.Equal("HazmatSkin_Jungle(Clone)", shown());
		Assert.Equal((int)Util.SkinType.Jungle, SecurePlayerPrefs.GetInt(Util.SkinsPlayerPrefs[(int)Util.SkinCategory.HazmatSkin], 0, true));
		// past the last bought one it wraps round to the standard skin
		Menu.Tap("btnDatalogSkinHAZMAT");
		Assert.Equal("HazmatSkin_Standard(Clone)", shown());
	}

	// ---- helpers ----

	// The level's human containers (its pool of humans).
	static GameObject[] Humans()
	{
		return Array.Find(GameObject.Find("UnitSpawnPoolManager").GetComponents<UnitSpawnPoolManager>(), pool => pool.m_UnitType == Util.UnitType.Human).m_Pool;
	}

	// A fresh copy of the game's bundle table (nothing loaded yet), served from the given location
	// instead of the studio's server; null keeps the table's own locations.
	static readonly jalvibexAssetBundle[] s_Table = jalvibexAssetBundleInfo.ASSET_BUNDLES;

	static jalvibexAssetBundle[] BundlesAt(string location)
	{
		jalvibexAssetBundle[] table = new jalvibexAssetBundle[s_Table.Length];
		for (int i = 0; i < table.Length; i++)
		{
			jalvibexAssetBundle b = s_Table[i];
			table[i] = new jalvibexAssetBundle(b.m_BundleID, b.m_BundleName, location ?? b.m_BundlePath,
				b.m_BundleIsInAndroidMain, b.m_BundleIsInAndroidPatch, b.m_BundleIsResources, b.m_RequiredForScenes);
		}
		jalvibexAssetBundleInfo.ASSET_BUNDLES = table;
		FieldInfo registered = typeof(jalvibexAssetBundleResources).GetField("m_ResourceAssetBundles", BindingFlags.NonPublic | BindingFlags.Static);
		((IList)registered.GetValue(null)).Clear();
		return table;
	}

	static string TempFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "asset-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// The header of a PNG image of that size (all that the engine stand-in reads of it).
	static byte[] Png(int width, int height)
	{
		byte[] b = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
		b[16] = (byte)(width >> 24); b[17] = (byte)(width >> 16); b[18] = (byte)(width >> 8); b[19] = (byte)width;
		b[20] = (byte)(height >> 24); b[21] = (byte)(height >> 16); b[22] = (byte)(height >> 8); b[23] = (byte)height;
		return b;
	}

	// A zip of name, bytes, name, bytes ...
	internal static byte[] Zip(params object[] entries)
	{
		MemoryStream ms = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
		{
			for (int i = 0; i < entries.Length; i += 2)
			{
				using (Stream s = zip.CreateEntry((string)entries[i]).Open())
				{
					byte[] data = (byte[])entries[i + 1];
					s.Write(data, 0, data.Length);
				}
			}
		}
		return ms.ToArray();
	}
}
