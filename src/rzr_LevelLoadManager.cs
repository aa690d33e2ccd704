using UnityEngine;

/// <summary>
/// Loads scenes behind a loading overlay. A load first goes to the blank scene
/// (Constants.BLANK_SCENE_NAME), so the old scene is released before the new one is built; when the
/// blank scene reports itself (BlankSceneTestScript calls FlagBlankLevelLoaded) the requested scene
/// is loaded. IsLoadingLevel stays true from the request until the requested scene has loaded, and
/// the overlay stays up until that scene's first script calls DisableLoadingGUI
/// (AutoRemoveLoadingScreen, MainMenuStart).
/// </summary>
public class rzr_LevelLoadManager : MonoBehaviour
{
	private enum LoadStage
	{
		None = 0,
		LoadingBlankLevel,
		LoadingRequestedLevel
	}

	// The overlay shown while a level loads. It may be left empty.
	public GameObject m_LoadingGUI;

	private static rzr_LevelLoadManager m_Instance;

	private LoadStage m_Stage = LoadStage.None;
	private string m_LevelToLoad;
	private bool m_BlankLevelLoaded;
	private bool m_ShowingLoadingGUI;

	/// <summary>
	/// Uses the manager already in a scene, or creates one on its own object. Either way it is kept
	/// across scene loads.
	/// </summary>
	public static rzr_LevelLoadManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = (rzr_LevelLoadManager)FindObjectOfType(typeof(rzr_LevelLoadManager));

				if (m_Instance == null)
				{
					GameObject singletonObject = new GameObject("rzr_LevelLoadManager");
					singletonObject.AddComponent(typeof(rzr_LevelLoadManager));
					m_Instance = singletonObject.GetComponent<rzr_LevelLoadManager>();
				}
			}

			return m_Instance;
		}
	}

	/// <summary>
	/// True from a LoadLevel request until the requested scene has loaded.
	/// </summary>
	public bool IsLoadingLevel
	{
		get { return m_Stage != LoadStage.None; }
	}

	void Awake()
	{
		// A second manager removes itself, so the first one stays the only instance.
		if (m_Instance != null && m_Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}

		m_Instance = this;
		DontDestroyOnLoad(this.gameObject);

		if (m_LoadingGUI != null && !m_ShowingLoadingGUI)
		{
			m_LoadingGUI.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Shows the loading overlay and starts loading levelName by way of the blank scene. A request
	/// made while another is still under way replaces its target.
	/// </summary>
	public void LoadLevel(string levelName)
	{
		Debug.Log("rzr_LevelLoadManager: loading level [" + levelName + "]");

		m_LevelToLoad = levelName;
		ShowLoadingGUI();

		LoadProfiler profiler = LoadProfiler.InstanceCheck();
		if (profiler != null)
		{
			profiler.StartLevelLoadTimer(levelName);
		}

		if (m_Stage == LoadStage.LoadingBlankLevel)
		{
			// The blank scene is already on its way; its flag loads the new target.
			return;
		}

		m_Stage = LoadStage.LoadingBlankLevel;
		m_BlankLevelLoaded = false;
		Application.LoadLevel(Constants.BLANK_SCENE_NAME);
	}

	/// <summary>
	/// Called from Start of the blank scene. The requested level is loaded on the next Update, once
	/// the blank scene has finished its first frame.
	/// </summary>
	public void FlagBlankLevelLoaded()
	{
		m_BlankLevelLoaded = true;
	}

	/// <summary>
	/// Hides the loading overlay.
	/// </summary>
	public void DisableLoadingGUI()
	{
		m_ShowingLoadingGUI = false;
		if (m_LoadingGUI != null)
		{
			m_LoadingGUI.SetActiveRecursively(false);
		}
	}

	private void ShowLoadingGUI()
	{
		m_ShowingLoadingGUI = true;
		if (m_LoadingGUI != null)
		{
			m_LoadingGUI.SetActiveRecursively(true);
		}
	}

	void Update()
	{
		if (m_Stage == LoadStage.LoadingBlankLevel && m_BlankLevelLoaded)
		{
			m_BlankLevelLoaded = false;
			m_Stage = LoadStage.LoadingRequestedLevel;

			// The blank scene holds nothing, so the old scene's assets can go before the new
			// scene is built.
			Resources.UnloadUnusedAssets();

			// Kept for LoadedLevel.loadedLevelName, which falls back to it when the engine does not
			// report the scene name.
			LoadedLevel.m_LoadedLevelName = m_LevelToLoad;
			Application.LoadLevel(m_LevelToLoad);
		}
	}

	void OnLevelWasLoaded(int a_Level)
	{
		if (m_Stage == LoadStage.LoadingRequestedLevel)
		{
			// The requested scene is in; its objects are live from here on.
			m_Stage = LoadStage.None;
		}
	}
}
