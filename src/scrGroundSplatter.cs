/*
 * Shows up to two splat objects with a random texture and spin, then after a delay fades them out
 * by alpha or by shrinking, and hides them again. DoSplatter triggers a splat, and Update counts
 * down using the game time keeper's delta time. Init restores the saved scale and colour. Start is
 * guarded by the ready flag so DoSplatter can run it before Unity does.
 */
using UnityEngine;

public class scrGroundSplatter : MonoBehaviour {

    public GameObject splat1;

    public GameObject splat2;

    /// <summary>
    /// A value of 0 or less leaves the splats showing until Init is called.
    /// </summary>
    public float fadeDelay = -1;

    protected Vector3 scale1;

    protected Vector3 scale2;

    protected Color color1;

    protected Color color2;

    protected Material mat1;

    protected Material mat2;

    /// <summary>
    /// Zero means idle; Update counts down only while it is non-zero.
    /// </summary>
    protected float fadeTicker = 0;

    public Texture2D[] tex1;

    public Texture2D[] tex2;

    protected scrTimeKeeper sTK;

    public bool scaleInstead;

    public bool destroyOnDeath;

    protected bool ready;

    void Start()
    {
        if (!ready)
        {
            if (LevelManager.m_LevelManager != null)
            {
                sTK = LevelManager.m_LevelManager.m_TimeKeeper;
            }
            else
            {
                sTK = null;
            }

            if (splat1 != null)
            {
                if (scaleInstead)
                {
                    // Scale mode uses the shared material, since only the transform is animated.
                    scale1 = splat1.transform.localScale;
                    color1 = splat1.renderer.sharedMaterial.color;
                    mat1 = splat1.renderer.sharedMaterial;
                }
                else
                {
                    // renderer.material gives this object its own material copy, so fading its
                    // alpha leaves other objects that use the same material unchanged.
                    color1 = splat1.renderer.material.color;
                    mat1 = splat1.renderer.material;
                }
                splat1.active = false;
            }

            if (splat2 != null)
            {
                if (scaleInstead)
                {
                    scale2 = splat2.transform.localScale;
                    color2 = splat2.renderer.sharedMaterial.color;
                    mat2 = splat2.renderer.sharedMaterial;
                }
                else
                {
                    color2 = splat2.renderer.material.color;
                    mat2 = splat2.renderer.material;
                }
                splat2.active = false;
            }

            fadeTicker = 0;
            ready = true;
        }
    }

    void Update(){        

        // Picks up the time keeper late if the level manager appears after Start.
        if(sTK == null && LevelManager.m_LevelManager != null){
            sTK = LevelManager.m_LevelManager.m_TimeKeeper;
        }

        if(sTK != null && fadeTicker != 0){
				
				fadeTicker -= sTK.f_deltaTime;
			
					
				// Going past zero ends the fade: the splats are hidden and reset, and the object
				// is destroyed if destroyOnDeath is set.
				if(fadeTicker < 0){
					fadeTicker = 0;
                    Init();
                    if (destroyOnDeath)
                    {
                        Destroy(gameObject);
                    }

				} else if (fadeTicker < 1.0f) {				
				
					// Only the last second fades: at a ticker of 0.25, the splat shows a quarter
					// of its original alpha or scale.
					if(splat1 != null){
						
                        if (scaleInstead)
                        {
                            splat1.transform.localScale = scale1 * fadeTicker;
                        }
                        else
                        {
                            Color cTmp = color1;
                            cTmp.a *= fadeTicker;

                            mat1.color = cTmp;
                        }
						
					}
					
					if(splat2 != null){
						
                        if (scaleInstead)
                        {
                            splat2.transform.localScale = scale2 * fadeTicker;
                        }
                        else
                        {
                            Color cTmp = color2;
                            cTmp.a *= fadeTicker;

                            mat2.color = cTmp;
                        }
						
					}
					
					
				
				}
				
			}
		
	}
	
	public void Init(){

        if (splat1 != null)
        {
            splat1.active = false;
            if (scaleInstead)
            {
                splat1.transform.localScale = scale1;
            }

            if (mat1 != null)
            {
                mat1.color = color1;
            }
        }

        if (splat2 != null)
        {
            splat2.active = false;
            
            if (scaleInstead)
            {
                splat2.transform.localScale = scale2;
            }

            if (mat2 != null)
            {
                mat2.color = color2;
            }
        }

        fadeTicker = 0;
		
	}
	
	public void DoSplatter(){

        // Lets DoSplatter work even when it is called before Start has run.
        if(!ready){
            Start();
        }

        if (tex1.Length > 0)
        {
            splat1.active = true;
            // Subtracting 0.0001 keeps the index below the length even when Random.value is 1;
            // with 3 textures, the largest index is floor(2.9997) = 2.
            mat1.mainTexture = tex1[Mathf.FloorToInt(Random.value * (tex1.Length - 0.0001f))];
            // Rotate adds to the current yaw, so repeated splats keep turning from wherever they
            // were.
            splat1.transform.Rotate(0, Random.value * 360, 0);
        }

        if (tex2.Length > 0)
        {
            splat2.active = true;
            mat2.mainTexture = tex2[Mathf.FloorToInt(Random.value * (tex2.Length - 0.0001f))];
            splat2.transform.Rotate(0, Random.value * 360, 0);
        }
        
        if (fadeDelay > 0)
        {
			fadeTicker = fadeDelay;
        }

	}

	
}
