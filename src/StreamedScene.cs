using UnityEngine;
using System.Collections;

// This is used to stream an asset bundle during the game.
// Set the string "sceneStringNameToStream" to be the name of your asset bundle filename (without
// the .unity3d extension) for this to be able to find it, MAKE SURE IT IS A STRING AND NOT AN OBJECT!
// When play starts this script goes looking for that asset bundle, and as soon as it is done loading
// it instantiates the bundle's main asset, or, if there is none, loads the streamed scene additively.
public class StreamedScene : MonoBehaviour
{

    public string sceneStringNameToStream;
    WWW download;
    AssetBundle assetBundle = null;
    Object instanced = null;
    bool bLoading = false;

    /// <summary>
    /// Waits five seconds before starting the download, then loads the bundle from the built path.
    /// </summary>
    IEnumerator instantiateScene(string sceneName)
    {
        yield return new WaitForSeconds(5);

        download = new WWW(sceneName);
        yield return download;
        assetBundle = download.assetBundle;

        if (assetBundle != null)
        {
            // check for a mainAsset, and then instantiate that as a prefab
            if (assetBundle.mainAsset != null)
            {
                Object StreamedSceneObject = assetBundle.mainAsset;
                instanced = Instantiate(StreamedSceneObject);
                Debug.Log("STREAMED SCENE: instantiating main asset");
            }
            else
            {
                Debug.Log("STREAMED SCENE: Loading as a scene");

                // The additive scene name comes from sceneStringNameToStream.
                Application.LoadLevelAdditive(sceneStringNameToStream);
            }
        }
        else
        {
            Debug.LogError("STREAMED SCENE: no asset bundle could be loaded from [" + sceneName + "]. Error is [" + download.error + "].");
        }


    }


    void Awake()
    {

        Debug.Log("STREAMEDSCENE: awake");
        download = null;
        assetBundle = null;
        instanced = null;
        bLoading = false;
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("STREAMEDSCENE: awake");
    }

    // Update is called once per frame
    void Update()
    {

        // bLoading keeps the load to a single start, because download stays null until the
        // coroutine's delay ends.
        if ((download == null))
        {
            if (!bLoading)
            {
                bLoading = true;

                Debug.Log("STREAMEDSCENE: starting load");
                string bundleLocation = string.Empty;

                Debug.Log("STREAMEDSCENE: trying to stream: " + sceneStringNameToStream);
                if (sceneStringNameToStream != null)
                {

                    // Only iOS and the desktop editors get a path; on any other platform an empty
                    // location is passed, and the load fails with an error.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {

                        Debug.Log("STREAMEDSCENE: am on IOS, so using Application.dataPath + /../AssetBundles/ : " + Application.persistentDataPath);
                        bundleLocation = "file://" + Application.dataPath + "/../AssetBundles/" + sceneStringNameToStream + ".unity3d";
                    }

                    else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        Debug.Log("STREAMEDSCENE: am on OSX editor or win editor, so using Application.dataPath : " + Application.dataPath);
                        bundleLocation = "file://" + Application.dataPath + "/AssetBundles/" + sceneStringNameToStream + ".unity3d";

                    }

                    StartCoroutine(instantiateScene(bundleLocation));
                }
                else
                {
                    Debug.Log("STREAMEDSCENE: sceneStringNameToStream was null, I got nuthin");
                }
            }
        }
    }
}
