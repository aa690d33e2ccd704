using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a generic static wrapper class for loading resources from a list of AssetBundles (jalvibexAssetBundle) (allows us to load from our downloaded 
/// asset bundles instead of assuming that everything lives in the Resources folder.
/// </summary>
public class jalvibexAssetBundleResources
{
    #region Private Vars

    //List of the wrapped AssetParts
    private static List<AssetBundleWrapper> m_ResourceAssetBundles = new List<AssetBundleWrapper>();

    #endregion

    #region Public Methods

    /// <summary>
    /// Pairs a loaded bundle with its table entry so logs can name the bundle.
    /// </summary>
    public static void AddResourceAssetBundle(AssetBundle assetBundle, jalvibexAssetBundle assetBundleDetails)
    {
        AssetBundleWrapper assetBundleWrapper = new AssetBundleWrapper()
        {
            m_AssetBundle=assetBundle,
            m_JALVIBEXAssetBundleDetails=assetBundleDetails
        };
        AddResourceAssetBundle(assetBundleWrapper);
    }
    /// <summary>
    /// Add a wrapper containing an asset bundle to our repository of wrappers
    /// </summary>
    /// <param name="assetBundleWrapper"></param>
    public static void AddResourceAssetBundle(AssetBundleWrapper assetBundleWrapper)
    {
        // Duplicates are not checked; bundles are searched in the order they were added, so the
        // first one added wins when several hold the same asset name.
        m_ResourceAssetBundles.Add(assetBundleWrapper);
    }

    /// <summary>
    /// Loads a Unity Object from the list of downloaded asset bundle OR the resources folder
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static UnityEngine.Object Load(string path)
    {
        // Bundles are looked up by bare file name, so both '/' and '\' separators are stripped:
        // "UI/Icons\\Star" becomes "Star". Assets with the same name in different folders
        // therefore collide.
        string[] resourcePathParts = path.Split('/');
        string resourceName = resourcePathParts[resourcePathParts.Length - 1];
        resourcePathParts = resourceName.Split('\\');
        resourceName = resourcePathParts[resourcePathParts.Length - 1];

        for (int i = 0; i < m_ResourceAssetBundles.Count; i++)
        {
            AssetBundleWrapper assetBundleWrapper = m_ResourceAssetBundles[i];
            // Throws if a wrapper was added with a null bundle.
            if (assetBundleWrapper.m_AssetBundle.Contains(resourceName))
            {
                //Found the first asset bundle that has what we're looking for :)
                Debug.Log("!!! Just found an asset at [" + resourceName + "] for asset bundle [" + assetBundleWrapper.m_JALVIBEXAssetBundleDetails.m_BundleName + "]!");
                return assetBundleWrapper.m_AssetBundle.Load(resourceName);
            };
        }
        Debug.Log("!!! Couldnt find the asset [" + path + "] aka (" + resourceName + ") in any of the [" + m_ResourceAssetBundles.Count + "] asset bundles... Trying resources");
        // The full path, not the stripped name, is used for the Resources fallback.
        return Resources.Load(path);
    }

    /// <summary>
    /// Loads a Unity Object from the list of downloaded asset bundle OR the resources folder based on the type of the object
    /// </summary>
    /// <param name="path"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static UnityEngine.Object Load(string path, Type type)
    {
        // Same name stripping as Load(path). Contains ignores the type, so a bundle holding a
        // same-named asset of another type is still chosen, and the Resources fallback is never
        // tried.
        string[] resourcePathParts = path.Split('/');
        string resourceName = resourcePathParts[resourcePathParts.Length - 1];
        resourcePathParts = resourceName.Split('\\');
        resourceName = resourcePathParts[resourcePathParts.Length - 1];

        for (int i = 0; i < m_ResourceAssetBundles.Count; i++)
        {
            AssetBundleWrapper assetBundleWrapper = m_ResourceAssetBundles[i];
            if (assetBundleWrapper.m_AssetBundle.Contains(resourceName))
            {
                //Found the first asset bundle that has what we're looking for :)
                Debug.Log("!!! Just found an asset at [" + resourceName + "] of type [" + type + "] for asset bundle [" + assetBundleWrapper.m_JALVIBEXAssetBundleDetails.m_BundleName + "]!");
                return assetBundleWrapper.m_AssetBundle.Load(resourceName, type);
            };
        }
        Debug.Log("!!! Couldnt find the asset [" + path + "] aka (" + resourceName + ") of type [" +type+"] in any of the [" + m_ResourceAssetBundles.Count + "] asset bundles... Trying resources");
        return Resources.Load(path, type);
    }


    #endregion

    //Wrapper class for an asset bundle and the details from the ASSET_BUNDLES array, giving us an easy way to get the
    //details from the Asset Bundle itself since many bundles could be one array
    //Why does Unity not come with such a handy way to store asset bundles, we could consider this like our own custom DLC :)
    public class AssetBundleWrapper
    {
        public AssetBundle m_AssetBundle;
        public jalvibexAssetBundle m_JALVIBEXAssetBundleDetails;
    }

}
