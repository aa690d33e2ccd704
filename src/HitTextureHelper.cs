using UnityEngine;

// Holds the hit texture.
public class HitTextureHelper : MonoBehaviour
{
    static public HitTextureHelper Instance;

    public Texture2D m_HitTexture;
	
	void Awake()
	{
        // Whichever instance wakes last becomes the shared one.
        Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
			
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
