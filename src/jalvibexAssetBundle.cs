using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents an Asset Bundle which can be downloaded on the device.
/// You have one super giant array of this class named ASSET_BUNDLES in the main jalvibexAssetBundleInfo class :)
/// </summary>
public class jalvibexAssetBundle
{
    public int m_BundleID = -1; //Unique ID of the Bundle (no two bundles should have the same ID).
    public string m_BundleName = string.Empty; //Name of the bundle on the server (without extensions added like "JALVIBEX_Menu_iOS.unity3d").
    public string m_BundlePath = string.Empty; //Path to the root folder of the asset bundle on the server.
    public bool m_BundleIsInAndroidMain = false; //Whether or not the asset bundle is in the Main OBB file and not downloaded
    public bool m_BundleIsInAndroidPatch = false; //Whether or not the asset bundle is in the Patch OBB file and not downloaded
    public bool m_BundleIsResources = false; //Whether or not the assetbundle is about downloading all the resouces (making the resources dir into an assetbundle)
	public string[] m_RequiredForScenes = {}; //List of scenes where this asset bundle is required since we will download it for them.

    public jalvibexAssetBundle(int a_BundleID, string a_BundleName, string a_BundlePath, bool a_BundleIsInAndroidMain, bool a_BundleIsInAndroidPatch, bool a_BundleIsResources, string[] requiredForScenes)
    {
        m_BundleID = a_BundleID;
        m_BundleName = a_BundleName;
        m_BundlePath = a_BundlePath;
        m_BundleIsInAndroidMain = a_BundleIsInAndroidMain;
        m_BundleIsInAndroidPatch = a_BundleIsInAndroidPatch;
        m_BundleIsResources = a_BundleIsResources;
		m_RequiredForScenes = requiredForScenes;
    }

    //Holds whether or not the Bundle is in the process of being downloaded
    public bool m_BundleIsBeingDownloaded = false;
    //The downloaded asset bundle itself.
    public UnityEngine.AssetBundle m_DownloadedAssetBundle = null;
    //Was there some problem downloading from the server.
    public bool m_BundleDownloadedWithError = false;


    /// <summary>
    /// True if the bundle download has finished, either with the bundle loaded or with an error
    /// </summary>
    public bool IsDownloaded
    {
        get
        {
            // A failed download also counts as done, so callers must check
            // m_BundleDownloadedWithError before using m_DownloadedAssetBundle.
            return (m_BundleDownloadedWithError || m_DownloadedAssetBundle != null);
        }

    }

    /// <summary>
    /// Exact, case-sensitive match; returns false when m_RequiredForScenes is empty and throws if
    /// it was passed as null.
    /// </summary>
    public bool IsNeededForScene(string sceneName) {
        foreach(string scene in this.m_RequiredForScenes) {
            if(scene == sceneName) {
                return true;
            }
        }
        return false;
    }

}
