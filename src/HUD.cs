using UnityEngine;

// Various HUD handling stuff.
public class HUD : MonoBehaviour
{
	public RadarPulse    m_RadarPulse;

    public PackedSprite  m_HudFrameIPhone;
	public PackedSprite  m_RadarAnimIPhone;
	
	public PackedSprite  m_HudFrameAndroid;
	public PackedSprite  m_RadarAnimAndroid;
	
	void Awake()
	{
		PackedSprite newSprite = null;

        // A copy of the iPhone radar animation is made and handed to the radar pulse, so the pulse
        // drives this copy rather than the prefab itself.
        newSprite = Instantiate(m_RadarAnimIPhone) as PackedSprite;
        newSprite.transform.parent = transform;
        // The prefab's position is reused as the offset under this HUD, so the copy keeps its
        // authored screen placement while moving with the HUD.
        newSprite.transform.localPosition = m_RadarAnimIPhone.transform.position;
        m_RadarPulse.radarAnim = newSprite;

		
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
