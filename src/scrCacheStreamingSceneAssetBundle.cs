/*
 * Shows a download screen that fetches a scene asset bundle through the web cache and reports
 * progress and stalls. When the download finishes, it stores the bundle in a static field and
 * hides itself. A static flag lets only the first instance in the process run; later instances
 * deactivate at once. As Start stands, skipCacheing is set true, so the first instance marks
 * assets as cached and deactivates without downloading.
 */
using UnityEngine;
using System.Collections;

public class scrCacheStreamingSceneAssetBundle : MonoBehaviour {

    public bool skipCacheing;
	
    public static AssetBundle Levels;
    public string assetBundleLocation = "http://downloads.example/assets/package20120504/Master1.unity3d";

    // VERY IMPORTANT NOTE ! You must update this value every time the assets in the sbundle change !
    public float downloadSizeMB = 45.0f; // include a small overhead, to majorly improve accuracy. not too much or would kill accuracy aswell ;-
 
    public int numFramesNeededToInitialise = 10;
    /// <summary>
    /// Frame counter for the start-up delay; 0 means the countdown is finished or cancelled.
    /// </summary>
    private int initialized = 1;
	
    public static bool areAssetsCached = false;
	
	public GameObject blockingScreen;

    public UISlider slider;
    public SpriteText text;
    public SpriteText text2;
    public SpriteText desc;
    /// <summary>
    /// Counts consecutive polls with no progress. Starting at -4 gives four extra polls of slack
    /// before the stall checks apply.
    /// </summary>
    private int identical = -4;

    public UIButton okButton;
	
	private static bool hasLoaded;

    void Start()
    {
		if(hasLoaded){
			gameObject.SetActiveRecursively(false);
		} else {
			hasLoaded = true;
	
	        okButton.gameObject.SetActiveRecursively(false);
	        skipCacheing = true;

	        if (skipCacheing == true)
	        {
	            areAssetsCached = true;
	            initialized = 0;
	            gameObject.SetActiveRecursively(false);
	        }
		}
    }

    void Update()
    {
        if (initialized > 0)
        {
            initialized++;
            // Counting up from 1, this test passes on the tenth Update with the default of 10
            // frames.
            if (initialized > numFramesNeededToInitialise)
            {
                iPhoneSettings.screenCanDarken = false;
                
				if (skipCacheing == true)
                {
                    areAssetsCached = true;
                    gameObject.SetActiveRecursively(false);
                }
                else
                {
                    StartCoroutine(StreamAssets());
                }
                initialized = 0;
            }
        }
    }

    IEnumerator StreamAssets()
    {
        Debug.Log("Downloading assets from [" + assetBundleLocation + "].");
        WWW Loader = WWW.LoadFromCacheOrDownload(assetBundleLocation, 2);

        while (!Loader.isDone)
        {
			
			// The blocking screen is hidden as soon as the first bit of progress appears.
			if(Loader.progress > 0 && Loader.progress < 0.04f && blockingScreen != null){
				blockingScreen.SetActiveRecursively(false);
			}
			
            // Polls are 0.5 seconds apart. After a change resets the count, 21 unchanged polls
            // (about 10.5 s) below 98% count as an error, and 121 (about 60 s) count as an error
            // at any progress. On error the message stays for 3 seconds and polling continues.
            if (Loader.error != null || (Loader.progress < 0.98f && identical > 20) || (identical > 120)) 
            {
				if(Loader.error != null){
					Debug.LogError(Loader.error);	
				}
                

                text.Text = "NETWORK ERROR";
                text2.SetCharacterSize(0.2f);
				if(Loader.error == null){
					
					text2.Text = "ERROR GENERIC";
					
				} else {
					text2.Text = "ERROR SPECIFIC - [" + Loader.error + "].";
				}
                desc.Text = "";
                okButton.gameObject.SetActiveRecursively(true);




                yield return new WaitForSeconds(3);
            }
            else
            {
                if (slider.Value == Loader.progress)
                    identical++;
                else
                    identical = 0;

                text.Text = string.Format("{0:0.0}%", Loader.progress * 100);
                // At progress 0.5 with the default size, this reads 22.5Mb/45Mb.
                text2.Text = string.Format("{0:0.0}Mb/" + downloadSizeMB + "Mb", Loader.progress * downloadSizeMB);
                slider.Value = Loader.progress;

                yield return new WaitForSeconds(0.5f);
            }
        }

        if (Loader.error == null)
        {
            // Levels and areAssetsCached are the static results that other code can read once this
            // finishes.
            Levels = Loader.assetBundle;
            areAssetsCached = true;
            Debug.Log("Finished downloading!");
            gameObject.SetActiveRecursively(false);
        }
        else
        {
            text.Text = "NETWORK ERROR";
            text2.SetCharacterSize(0.2f);
            text2.Text = "INTERNAL ERROR - [" + Loader.error + "].";
            desc.Text = "";
            okButton.gameObject.SetActiveRecursively(true);

            yield return new WaitForSeconds(3);
        }        
    }
    void OkPressed()
    {
        Debug.Log("OK Button pressed! I think i should quit the game now because of an error...");
    }
    void QuitApplication()
    {
        Application.Quit();
    }	
}
