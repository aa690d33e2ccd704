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

			// a missing bundle is logged and flagged, and its request is never answered
			loaded = null;
			manager.LoadAssetBundlesForScene("Menu_Datalog", ok => loaded = ok);
			Engine.Step(5);
			Assert.Null(loaded);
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
	public void FirstRunWaitsForTheExpansionFileThenLoadsEveryBundleFromItWithProgress()
	{
		TestGame.Start();
		string folder = TempFolder();
		string saved = GooglePlayDownloader.ExpansionFilePath;
		GooglePlayDownloader.ExpansionFilePath = folder;
		int fetches = GooglePlayDownloader.FetchRequests;
		BundlesAt(null);
		List<string> errors = new List<string>();
		Action<LogType, string> listen = (type, text) => { if (type == LogType.Error) errors.Add(text); };
		Debug.LogWritten += listen;
		try
		{
			AndroidOBBLoaderHelper helper = AndroidOBBLoaderHelper.m_Instance;
			bool? loaded = null;
			jalvibexAssetBundleManager.m_Instance.LoadAndroidAssets(ok => loaded = ok);
			Assert.Equal(fetches + 1, GooglePlayDownloader.FetchRequests);
			Engine.RunFor(2f);
			Assert.Null(loaded);

			// the download arrives: an OBB (a zip) holding every bundle but the datalog's
			List<object> entries = new List<object>();
			foreach (jalvibexAssetBundle bundle in jalvibexAssetBundleInfo.ASSET_BUNDLES)
			{
				if (bundle.m_BundleName == "060_Datalog") continue;
				entries.Add(bundle.m_BundleName + ".unity3d");
				entries.Add(bundle.m_BundleIsResources ? Zip("Crate.png", Png(64, 64)) : Zip("Placeholder.txt", new byte[0]));
			}
			File.WriteAllBytes(Path.Combine(folder, "main.1.game.obb"), Zip(entries.ToArray()));
			Assert.True(Engine.RunUntil(() => helper != null && helper.m_Progress == 3f, 100));
			Assert.Equal(7f, helper.m_Total);
			Assert.True(Engine.RunUntil(() => loaded != null, 200));

			Assert.True(loaded.Value);
			Assert.Equal(1, PlayerPrefs.GetInt("AppHasLoadedOnce"));
			Assert.True(helper == null);
			Assert.Contains(errors, e => e.Contains("[060_Datalog]"));
			Assert.Equal(64, ((Texture)jalvibexAssetBundleResources.Load("Crate", typeof(Texture))).width);
		}
		finally
		{
			Debug.LogWritten -= listen;
			GooglePlayDownloader.ExpansionFilePath = saved;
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
	public void SkinsAreChosenCycledOverBoughtOnesAndKeptInThePrefsAndTexturesSwapBySize()
	{
		TestGame.Start();
		foreach (string skin in new string[] { "Standard", "Desert", "Jungle" })
		{
			Material material = new Material(Shader.Find("Diffuse"));
			material.name = skin;
			Resources.Register("Skins/Dropship_" + skin, material);
		}
		MaterialLoader loader = null;
		MaterialLoaderSetter setter = null;
		Engine.Batch(delegate
		{
			GameObject ship = new GameObject("Dropship");
			ship.AddComponent<MeshRenderer>().sharedMaterials = new Material[2];
			loader = ship.AddComponent<MaterialLoader>();
			loader.m_URL = "Skins/";
			loader.m_SkinCategory = Util.SkinCategory.DropshipSkin;
			MaterialData data = new MaterialData();
			data.m_MaterialIndex = 1;
			data.m_MaterialsToLoad = new string[] { "Dropship_Standard", "Dropship_Desert", "Dropship_Jungle" };
			loader.m_MaterialData = new MaterialData[] { data };
			loader.m_AndroidMaterialDataOverride = new MaterialData[0];
			setter = Scenes.Add<MaterialLoaderSetter>("SkinButtons");
			setter.objectsToSet = new MaterialLoader[] { loader };
			setter.setIndex = 2;
			Scenes.Button("btnNextSkin", setter, "IncrementMaterial", setter.gameObject);
			Scenes.Button("btnJungleSkin", setter, "SetMaterial", setter.gameObject);
		});
		Func<string> shown = () => loader.renderer.sharedMaterials[1].name;
		Assert.Equal("Standard(Clone)", shown());
		Assert.Equal(1, loader.NumberSkinsAvailable());

		// a button's method runs in the frame after the tap
		Assert.True(Scenes.Tap("btnJungleSkin"));
		Engine.Step(1);
		Assert.Equal("Jungle(Clone)", shown());
		Assert.Equal(2, SecurePlayerPrefs.GetInt("Skins.Dropship", 0, true));
		// from the last skin the next bought one wraps round to the standard skin; the desert one
		// comes next once it is bought
		Material jungle = loader.renderer.sharedMaterials[1];
		Assert.True(Scenes.Tap("btnNextSkin"));
		Engine.Step(1);
		Assert.Equal("Standard(Clone)", shown());
		Assert.True(jungle == null);
		Assert.True(Scenes.Tap("btnNextSkin"));
		Engine.Step(1);
		Assert.Equal("Standard(Clone)", shown());
		SecurePlayerPrefs.SetInt(Util.GetSkinBoughtPlayerPrefsString(Util.SkinCategory.DropshipSkin, Util.SkinType.Desert), 1);
		Assert.True(Scenes.Tap("btnNextSkin"));
		Engine.Step(1);
		Assert.Equal("Desert(Clone)", shown());
		Assert.Equal(1, SecurePlayerPrefs.GetInt("Skins.Dropship", 0, true));
		Assert.Equal(2, loader.NumberSkinsAvailable());

		// the HD texture swapper takes the "@2x" texture on screens wider than 1024 pixels
		Texture2D normal = new Texture2D(256, 256), large = new Texture2D(512, 512);
		Resources.Register("Textures/Panel", normal);
		Resources.Register("Textures/Panel@2x", large);
		Assert.Same(normal, Panel().mainTexture);
		int width = Screen.width, height = Screen.height;
		bool fullScreen = Screen.fullScreen;
		Screen.SetResolution(2048, 1536, fullScreen);
		try
		{
			Assert.Same(large, Panel().mainTexture);
		}
		finally
		{
			Screen.SetResolution(width, height, fullScreen);
		}
	}

	// ---- helpers ----

	static Material Panel()
	{
		Material material = new Material(Shader.Find("Diffuse"));
		Engine.Batch(delegate
		{
			GameObject panel = new GameObject("Panel");
			panel.AddComponent<MeshRenderer>().sharedMaterial = material;
			panel.AddComponent<HDTextureSwapper>().textureName = "Textures/Panel";
		});
		Engine.Step(1);
		return material;
	}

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
	static byte[] Zip(params object[] entries)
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
