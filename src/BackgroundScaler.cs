using UnityEngine;

// class which scales the background, mainly to fix iPad2
public class BackgroundScaler : MonoBehaviour
{
	public scrAspectRatioOrtho m_AspectRatio;
	
	public float m_Scale = 1.35f;
	
	void Awake()
	{
		// Below a 1.65 width to height ratio, for example 4:3 at about 1.33, the background is
		// enlarged to cover the screen.
		if( m_AspectRatio.aspectRatio < 1.65f )
		{
			transform.localScale = new Vector3( m_Scale, m_Scale, m_Scale );
		}
	}
}
