using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Manages all the asset bundles, loading them from their required locations and saving them to use with getting resources from them.
public class jalvibexAssetBundleManager : MonoBehaviour
{
	public const string ASSET_BUNDLE_EXTENSION = ".unity3d"; // the extension that all asset bundles have, we can strip this off when needed and add platform prefixes when needed.
	
	/// <summary>
	/// Set by Awake on the first instance only; a later copy keeps running but never replaces this
	/// one and is not destroyed.
	/// </summary>
	public static jalvibexAssetBundleManager m_Instance = null; // singleton
	
	public bool m_SkipLoadingInEditor = true; // should we skip loading in the editor or if we're on the PC? always download in that case...
	
	public List<AssetBundleLoadingCallback> m_AssetBundleLoadingCallbacks = new List<AssetBundleLoadingCallback>(); // a list of all current callbacks
	
	public List<WWW> m_ActiveWWWCalls = new List<WWW>();
	
	private void Awake() // called immediately when this object is instantiated
	{
		// Only the first instance survives scene loads, so callbacks and active downloads stay
		// tied to it.
		if( m_Instance == null )
		{
			DontDestroyOnLoad( gameObject );
			m_Instance = this;
		}
	}
	
	public void LoadAndroidAssets( System.Action< bool > successCallback ) // will download the asset bundle from google play and load it for use :)
	{
		Debug.Log( "Starting to load android assets..." );
		
		StartLoadingAssetBundle( successCallback );
	}
	
	public void StartLoadingAssetBundle( System.Action< bool > a_LoadingComplete )
	{
		StartCoroutine( StartLoadingAssetBundleFromGooglePlay( a_LoadingComplete ) );
	}
	
	public IEnumerator StartLoadingAssetBundleFromGooglePlay( System.Action< bool > a_LoadingComplete )
	{
		// Each path may come back null; a null main path means the expansion file is not on the
		// device yet.
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
		string mainPath = GooglePlayDownloader.GetMainOBBPath( expPath );
		string patchPath = GooglePlayDownloader.GetPatchOBBPath( expPath );
		bool shouldDownload = true;

		if( expPath != null )
		{
			Debug.Log( "Expansion file path is not null! Value = [" + expPath + "]." );
		}
		
		if( mainPath != null )
		{
			Debug.Log( "Main path for expansion file is not null! Value = [" + mainPath + "]." );			
		}
		
		if( patchPath != null )
		{
			Debug.Log( "Patch path for expansion file is not null! Value = [" + patchPath + "]." );			
		}
		
		// The main file alone decides whether to download; the patch path is passed on even when
		// null.
		if( mainPath != null ) // we have downloaded
		{
			Debug.Log( "Has all required expansion files! needsMain = [" + true + "], mainPath = [" + mainPath + "], needsPatch = [" + false + "], patchPAth = [" + patchPath + "]. Gameobject Active = [" + gameObject.active + "]." );
			StartCoroutine( LoadAssetBundlesFromAndroidObb( mainPath, patchPath, a_LoadingComplete ) );
			
			shouldDownload = false;
		}
		else
		{
			Debug.Log( "Needed main expansion but doesnt have path, or needed patch expansion but doesnt have path!" );
		}
		
		if( shouldDownload )
		{
			// After FetchOBB the main path is polled once a second with no time limit, so if it
			// never appears this coroutine never finishes and the callback is never hit.
			GooglePlayDownloader.FetchOBB();
			
			yield return null;
			
			bool completeAll = false;

	        while( !completeAll )
			{
				yield return new WaitForSeconds( 1.0f );
				
				completeAll = true;
				mainPath = GooglePlayDownloader.GetMainOBBPath( expPath );
				if( mainPath == null )
				{
					Debug.Log( "Still waiting for main path, not complete yet..." );
					completeAll = false;
				}
				else
				{
					Debug.Log( "Success! Have main path, value = [" + mainPath + "]." );
				}
			}
			
			Debug.Log( "Hooray! Finished downloading all required expansion files! needsMain = [" + true + "], mainPath = [" + mainPath + "], needsPatch = [" + false + "], patchPAth = [" + patchPath + "]. I am active = [" + gameObject.active + "]" );
			StartCoroutine( LoadAssetBundlesFromAndroidObb( mainPath, patchPath, a_LoadingComplete ) );
		}
	}
	
	// loads all the asset bundles from the android obb...
	private IEnumerator LoadAssetBundlesFromAndroidObb( string mainPath, string patchPath, System.Action< bool > completeCallback )
	{
		string localFileStarting = "jar:file://"; // when loading an obb, we need to start off with "jar:file://" - must be exactly this. also need to add "!/" at the end.
		
		string mainExpansionFile = localFileStarting + mainPath + "!/";
		string patchExpansionFile = localFileStarting + patchPath + "!/";
		
		// Progress is counted in bundles, so the screen goes from 0 to the bundle count, for
		// example 3 of 5 after the third bundle.
		float totalProgress = jalvibexAssetBundleInfo.ASSET_BUNDLES.Length;
		
		// The progress screen only shows before the first full load is saved in PlayerPrefs, and
		// only if a helper exists in the scene.
		if( !PlayerPrefs.HasKey( "AppHasLoadedOnce" ) && AndroidOBBLoaderHelper.m_Instance != null )
		{
			// first time loading, show the progress screen...
			AndroidOBBLoaderHelper.m_Instance.ShowInfo( 0.0f, totalProgress );
			
			yield return new WaitForSeconds( 0.25f );
		}
		
		Debug.Log( "Main expansion file = [" + mainExpansionFile + "]. Patch = [" + patchExpansionFile + "]." );
		
		bool allLoaded = true;
		
		for( int i = 0; i < jalvibexAssetBundleInfo.ASSET_BUNDLES.Length; i++ )
		{
			jalvibexAssetBundle bundle = jalvibexAssetBundleInfo.ASSET_BUNDLES[ i ];
			
			string fullBundlePath = string.Empty;
			
			if( bundle.m_BundleIsInAndroidMain )
			{
				fullBundlePath = mainExpansionFile + bundle.m_BundleName + ASSET_BUNDLE_EXTENSION;
			}
			else if( bundle.m_BundleIsInAndroidPatch )
			{
				fullBundlePath = patchExpansionFile + bundle.m_BundleName + ASSET_BUNDLE_EXTENSION;
			}
			else
			{
				fullBundlePath = bundle.m_BundlePath + bundle.m_BundleName + ASSET_BUNDLE_EXTENSION;
			}

			Debug.Log( "Going to load asset bundle [" + bundle.m_BundleName + "] from [" + fullBundlePath + "]!" );
			
			// Version 1 is fixed, so a cached bundle with the same URL is reused even if its
			// contents changed.
			WWW www = WWW.LoadFromCacheOrDownload( fullBundlePath, 1 ); // loads from the local cache if downloaded already, else goes and gets it.
			yield return www;
			
			// A bundle that fails is logged and skipped; the loop goes on, and the callback gets
			// false at the end.
			if( www.error != null && www.error.Trim().Length > 0 )
			{
				allLoaded = false;
				Debug.LogError( "Asset bundle [" + bundle.m_BundleName + "] had an error from www. Error is [" + www.error + "].");
			}
			else
			{
				AssetBundle savedBundle = www.assetBundle;
				
				// Registered before the null check, so a null bundle can still be handed to
				// jalvibexResources.
				if( bundle.m_BundleIsResources )
				{
					jalvibexAssetBundleResources.AddResourceAssetBundle( savedBundle, bundle );
				}
				
	            if( savedBundle != null )
				{
		            Debug.Log( "SUCCESS! Loading asset bundle [" + bundle.m_BundleName + "] from [" + fullBundlePath + "]! SavedBundle = [" + savedBundle + "]." );
	            }
				else
				{
					allLoaded = false;
		            Debug.Log( "FAILURE! Asset bundle [" + bundle.m_BundleName + "] does NOT have an asset bundle!" );
	            }
			}
			
            if( AndroidOBBLoaderHelper.m_Instance != null )
			{
                AndroidOBBLoaderHelper.m_Instance.ShowInfo( i + 1, totalProgress );
            }
			
			yield return new WaitForSeconds( 0.25f );
		}
		
		Debug.Log( "%%%%%%%% Finished downloading all asset bundles and loading them in! Waiting one second then continuing with game load..." );
		
		yield return new WaitForSeconds( 1.0f );
		
		Debug.Log( "$$$$$$$ Now loading the game..." );
		
		// The flag is only set after every bundle has been tried, so a run cut short shows the
		// progress screen again next time.
		if( !PlayerPrefs.HasKey( "AppHasLoadedOnce" ) )
		{
			PlayerPrefs.SetInt( "AppHasLoadedOnce", 1 );
			
			if( AndroidOBBLoaderHelper.m_Instance != null )
			{
				AndroidOBBLoaderHelper.m_Instance.DestroyMe();
			}
		}

		completeCallback( allLoaded );
	}
	
	// loads all asset bundles that are needed for the scene. Will include any others that are needed when the scene hasnt changed. 
	// for example if all scenes need an asset bundle called "SceneResources", then it will be loaded for every scene.
	public void LoadAssetBundlesForScene( string sceneName, System.Action< bool > completeCallback )
	{
		// Every bundle that IsNeededForScene reports for this scene is included; if none match,
		// the list is empty and the callback fires true at once.
		List< jalvibexAssetBundle > bundlesList = new List< jalvibexAssetBundle >(); // create a new list every time...
		
		foreach( jalvibexAssetBundle bundle in jalvibexAssetBundleInfo.ASSET_BUNDLES )
		{
			if( bundle.IsNeededForScene( sceneName ) )
			{
				bundlesList.Add( bundle );
			}
		}
		
		Debug.Log( "Now going to load all asset bundles for the scene [" + sceneName + "]. Total bundles required = [" + bundlesList.Count + "]." );
		
		LoadAssetBundles( bundlesList, completeCallback );
	}
	
	public void LoadAssetBundle( int bundleId, System.Action< bool > completeCallback )
	{
		int[] bundleIds = { bundleId }; // using an ints array here so we can call the other methods nicely.
		
		LoadAssetBundles( bundleIds, completeCallback );
	}
	
	public void LoadAssetBundles( int[] bundleIds, System.Action< bool > completeCallback )
	{
		List< jalvibexAssetBundle > bundlesList = new List< jalvibexAssetBundle >(); // create a new list every time...
		
		for( int id = 0; id < bundleIds.Length; id++ )
		{
			// The first bundle with a matching ID is used; unknown IDs are dropped, and a callback
			// of false only comes when none at all match.
			for( int bundleIndex = 0; bundleIndex < jalvibexAssetBundleInfo.ASSET_BUNDLES.Length; bundleIndex++ )
			{
				if( jalvibexAssetBundleInfo.ASSET_BUNDLES[ bundleIndex ].m_BundleID == bundleIds[ id ] )
				{
					bundlesList.Add( jalvibexAssetBundleInfo.ASSET_BUNDLES[ bundleIndex ] );
					break;
				}
			}
		}
		
		// A partial match still loads, with no word about the missing IDs.
		if( bundlesList.Count == 0 )
		{
			string idsString = string.Empty;
			for( int id = 0; id < bundleIds.Length; id++ )
			{
				idsString += bundleIds[ id ];
				if( id < bundleIds.Length - 1 )
				{
					idsString += ", ";
				}
			}
			
			Debug.Log( "Could not find any jalvibexAssetBundles that match the supplied bundles ids [" + idsString + "]! Returning..." );
			completeCallback( false );
		}
		else
		{
			LoadAssetBundles( bundlesList, completeCallback );
		}
	}
	
	public void LoadAssetBundle( string bundleName, System.Action< bool > completeCallback )
	{
		string[] bundleNames = { bundleName }; // using a strings array here so we can call the other methods nicely.
		
		LoadAssetBundles( bundleNames, completeCallback );
	}
	
	public void LoadAssetBundles( string[] bundleNames, System.Action< bool > completeCallback )
	{
		List< jalvibexAssetBundle > bundlesList = new List< jalvibexAssetBundle >(); // create a new list every time...
		
		for( int id = 0; id < bundleNames.Length; id++ )
		{
			// Names must match exactly, without the extension; the first match wins and unknown
			// names are dropped.
			for( int bundleIndex = 0; bundleIndex < jalvibexAssetBundleInfo.ASSET_BUNDLES.Length; bundleIndex++ )
			{
				if( jalvibexAssetBundleInfo.ASSET_BUNDLES[ bundleIndex ].m_BundleName == bundleNames[ id ] )
				{
					bundlesList.Add( jalvibexAssetBundleInfo.ASSET_BUNDLES[ bundleIndex ] );
					break;
				}
			}
		}
		
		if( bundlesList.Count == 0 )
		{
			string namesString = string.Empty;
			for( int id = 0; id < bundleNames.Length; id++ )
			{
				namesString += bundleNames[ id ];
				if( id < bundleNames.Length - 1 )
				{
					namesString += ", ";
				}
			}
			
			Debug.Log( "Could not find any jalvibexAssetBundles that match the supplied bundleNames [" + namesString + "]! Returning..." );
			completeCallback( false );
		}
		else
		{
			LoadAssetBundles( bundlesList, completeCallback );
		}
	}
	
	// loads multiple asset bundles, then hits the callback when they have all completed loading.
	// will hit callback passing false if it fails to load any of the asset bundles.
	public void LoadAssetBundles( List< jalvibexAssetBundle > assetBundles, System.Action< bool > completeCallback )
	{
		// An empty list counts as all downloaded, so the callback is hit at once with true.
		bool allDownloaded = true;
		foreach( jalvibexAssetBundle bundle in assetBundles )
		{
			if( !bundle.IsDownloaded )
			{
				allDownloaded = false;
				break;
			}
		}
		
		if( allDownloaded )
		{
			Debug.Log( "All bundles are already downloaded - hitting callback!" );
			completeCallback( true );
		}
		else
		{
			// add the callback to the list!
			m_AssetBundleLoadingCallbacks.Add( new AssetBundleLoadingCallback( assetBundles, completeCallback ) );
			
			// need to start the loading immediately for all the needed...
			foreach( jalvibexAssetBundle bundle in assetBundles )
			{
				// This flag keeps two requests from downloading the same bundle twice; the later
				// one waits on the earlier download. It is cleared when a download fails, so a
				// later request retries the bundle.
				if( !bundle.m_BundleIsBeingDownloaded )
				{
					bundle.m_BundleIsBeingDownloaded = true;
					StartLoadingAssetBundle( bundle );
				}
				else
				{
					Debug.Log( "Request included asset bundle that is currently being downloaded - will wait for it to finish..." );
				}
			}
		}
	}
	
	public void StartLoadingAssetBundle( jalvibexAssetBundle assetBundleDetails )
	{
		StartCoroutine( LoadAssetBundle( assetBundleDetails ) );
	}
	
	private IEnumerator LoadAssetBundle( jalvibexAssetBundle assetBundleDetails )
	{
		string url = assetBundleDetails.m_BundlePath + assetBundleDetails.m_BundleName + ASSET_BUNDLE_EXTENSION; // added on .unity3d, has to be done for the WWW call.
		Debug.Log( "!!! Going to download asset bundle [" + assetBundleDetails.m_BundleID + "] - [" + assetBundleDetails.m_BundleName + "] from url [" + url + "]..." );
		
		WWW www = WWW.LoadFromCacheOrDownload( url, 1 ); // loads from the local cache if downloaded already, else goes and gets it.
		// Tracked only while in flight so the progress getters count current downloads only.
		m_ActiveWWWCalls.Add( www );
		
        yield return www;
		
		m_ActiveWWWCalls.Remove( www );
		
		if( www.error != null && www.error.Trim().Length > 0 )
		{
			Debug.LogError( "!!! Error download asset bundle [" + assetBundleDetails.m_BundleID + "] - [" + assetBundleDetails.m_BundleName + "] from url [" + url + "]! Error was:\n" + www.error );
			// On error the error flag is set and waiting callbacks for this bundle get false.
			assetBundleDetails.m_BundleDownloadedWithError = true;
			AssetBundleFailed( assetBundleDetails );
		}
		else
		{
			AssetBundle downloadedBundle = www.assetBundle;
			if( downloadedBundle != null )
			{
				Debug.Log( "!!! SUCCESS! Finished download asset bundle [" + assetBundleDetails.m_BundleID + "] - [" + assetBundleDetails.m_BundleName + "] from url [" + url + "]!" );
				AssetBundleLoaded( assetBundleDetails, downloadedBundle );
			}
			else
			{
				Debug.LogError( "!!! Failure! Finished downloading asset bundle [" + assetBundleDetails.m_BundleID + "] - [" + assetBundleDetails.m_BundleName + "] from url [" + url + "], but there was no asset bundle!" );
				assetBundleDetails.m_BundleDownloadedWithError = true;
				AssetBundleFailed( assetBundleDetails );
			}
		}
	}
	
	public void AssetBundleLoaded( jalvibexAssetBundle assetBundleDetails, AssetBundle assetBundle )
	{
		Debug.Log( "!!! Finished loading asset bundle [" + assetBundleDetails.m_BundleName + "]." );
		assetBundleDetails.m_DownloadedAssetBundle = assetBundle;
		
		if( assetBundleDetails.m_BundleIsResources )
		{
			jalvibexAssetBundleResources.AddResourceAssetBundle( assetBundle, assetBundleDetails );
		}
		
		CheckForAssetBundleCallbackCompletion();
	}
	
	// A failed bundle may be asked for again, and every request waiting on it gets false.
	private void AssetBundleFailed( jalvibexAssetBundle assetBundleDetails )
	{
		assetBundleDetails.m_BundleIsBeingDownloaded = false;
		
		for( int i = m_AssetBundleLoadingCallbacks.Count - 1; i >= 0; i-- )
		{
			AssetBundleLoadingCallback callback = m_AssetBundleLoadingCallbacks[ i ];
			
			if( callback.m_AssetBundlesRequired.Contains( assetBundleDetails ) )
			{
				m_AssetBundleLoadingCallbacks.RemoveAt( i );
				callback.m_Callback( false );
			}
		}
	}
	
	private void CheckForAssetBundleCallbackCompletion()
	{
		// Walks backwards so RemoveAt does not skip entries; a callback may also add new requests
		// while this runs.
		for( int i = m_AssetBundleLoadingCallbacks.Count - 1; i >= 0; i-- )
		{
			AssetBundleLoadingCallback callback = m_AssetBundleLoadingCallbacks[ i ];
			
			if( callback.IsComplete )
			{
				Debug.Log( "!!! Just finished loading all the asset bundles required! Hitting the callback now..." );
				callback.m_Callback( true );
				
				m_AssetBundleLoadingCallbacks.RemoveAt( i );
			}
		}
	}
	
	/// <summary>
	/// Sum of per-download progress, each 0 to 1; divide by GetTotalAssetBundlesToLoad to get a
	/// fraction, for example 1.5 over 2 downloads is 75%.
	/// </summary>
	public float GetCurrentAssetBundleProgress()
	{
		float progress = 0.0f;
		
		foreach( WWW www in m_ActiveWWWCalls )
		{
			progress += www.progress;
		}
		
		return progress;
	}
	
	public float GetTotalAssetBundlesToLoad()
	{
		return m_ActiveWWWCalls.Count;
	}
	
	public void AssetBundleLoadingComplete( bool success )
	{
		Debug.Log( "Just finished loading an asset bundle without a callback specified! Success = [" + success + "]." );
	}

	// class which holds all the asset bundle information in a list, and has a callback at the end which is called when they've finished.
	public class AssetBundleLoadingCallback
	{
		public List< jalvibexAssetBundle > m_AssetBundlesRequired;
		public System.Action< bool > m_Callback;
		
		public AssetBundleLoadingCallback( List< jalvibexAssetBundle > assetBundlesRequired, System.Action< bool > callback )
		{
			m_AssetBundlesRequired = assetBundlesRequired;
			m_Callback = callback;
		}
		
		/// <summary>
		/// True only when every required bundle reports IsDownloaded; an empty list is complete.
		/// </summary>
		public bool IsComplete // all assets are loaded
		{
			get
			{
				foreach( jalvibexAssetBundle bundle in m_AssetBundlesRequired )
				{
					if( !bundle.IsDownloaded )
					{
						return false;
					}
				}
				
				return true;
			}
		}
	};
}
