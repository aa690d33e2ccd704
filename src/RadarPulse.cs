using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows tracked objects as blips around m_DropshipPos and as HUD markers. Every registered object
/// needs RemoveContact before it is destroyed, because both update loops read its transform every
/// frame.
/// </summary>
public class RadarPulse : MonoBehaviour
{
	public Camera guiCam;
	public Camera mainCamera;
	public PackedSprite radarAnim;
	public Material blipMaterial;
	public Color activeColour;
	public Vector3 radarScreenOffset;
	public float radarFOVx;
	public float radarFOVy;

	// pool to hold the radar contacts
	public GameObjectPoolManager contactPool;
	public GameObjectPoolManager HUDcontactPool;
	private List<RadarContact> contacts;
	private List<HUDContact> HUDcontacts;

	public float radarPulseFrequency = 2.0f;	// how often the radar pulses
	public float blipFadeTime = 2.0f;			// how quickly the blips fade
	public Vector3 radarCentrePos;

	private float radarRadius = 50.0f;

	public Transform m_DropshipPos;
	public Transform	m_RadarCenter;
	public Transform	m_RadarLeft;
	public Transform	m_RadarTop;
	public Transform	m_RadarBottom;

	private float		lastPulseTime;
	private Color 		defaultColour;

	protected scrTimeKeeper	sTK;

	public Vector3 HudPos = new Vector3(0,0,0);

	public float		m_WarningDistance;
	public float 		m_EvacuateDistance;
	public Warnings		m_Warnings;

	public float borderOffset;

	private bool		initRadarPoints = true;
	private Vector3		centre;
	private Vector3		leftScreenPos;
	private Vector3		topScreenPos;
	private Vector3		bottomScreenPos;
	private float		radarXScale;
	private float		radarYTopScale;
	private float		radarYBottomScale;

	/// <summary>
	/// RegisterContact clamps the radar blip index to this level.
	/// </summary>
	private int			m_UpgradeLevel = 3;

	//--------------------------------------------------------
	//
	//--------------------------------------------------------
	HUDContact RegisterHudContact(GameObject newContact, int blipIdx)
	{
		// find a free game object fron the pool
		int iconIdx;
		GameObject obj = HUDcontactPool.GetFreeGameObject();
		if (obj != null)
		{
			HUDContact hudContact = obj.GetComponent<HUDContact>();
			hudContact.Deactivate();

			if (m_UpgradeLevel == 1)
			{
				iconIdx = 2;
			}
			else if(m_UpgradeLevel == 2)
			{
				if (blipIdx == 0)
				{
					iconIdx = 0;
				}
				else
				{
					iconIdx = 2;
				}
			}
			else
			{
				iconIdx = blipIdx;
			}

			if(m_UpgradeLevel <= 2)
			{
				iconIdx = 2;
			}
			else if(m_UpgradeLevel > 2)
			{
				iconIdx = blipIdx;
			}

			hudContact.SetSprite(iconIdx);

			// Only blip type 1 pulses, and the same type drives the proximity warnings in Update.
			if(blipIdx == 1)
			{
				hudContact.CanPulse(true);
			}
			else
			{
				hudContact.CanPulse(false);
			}

			// send the blip to the outerspace so you can't notice it when it's created
			Vector3 vPos = Vector3.zero;
			// Leaves the blip at (0,0,1) until the first update places it.
			vPos.z++;

			obj.transform.position = vPos;
			obj.transform.rotation = transform.parent.rotation;
			obj.transform.parent = gameObject.transform;

			hudContact.objectonRadarGO = newContact;

			PackedSprite psprite = hudContact.GetPackedSprite();
			if (psprite != null)
			{
				psprite.renderCamera = guiCam;
			}
			else
			{
				Debug.LogError("HUD contact has no packed sprite on it!");
			}

			hudContact.SetGuiCam(guiCam);
			HUDcontacts.Add(hudContact);
			return hudContact;
		}
		else
		{
			Debug.LogError("we have run out of HUD contacts, make the HUDs gameobjectmanager pool bigger, or have less things on the radar");
		}

		return null;
	}

	//--------------------------------------------------------
	//
	//--------------------------------------------------------
	bool RegisterRadarContact(GameObject newContact, int blipIdx, int realBlipIdx)
	{
		// find a free game object fron the pool
		GameObject obj = contactPool.GetFreeGameObject();
		if (obj != null)
		{
			RadarContact radarContact = obj.GetComponent<RadarContact>();
			radarContact.blipId = blipIdx;
			radarContact.realId = realBlipIdx;

			// send the blip to the outerspace so you can't notice it when it's created
			Vector3 vPos = Vector3.zero;
			vPos.z++;

			obj.transform.position = vPos;
			obj.transform.rotation = transform.parent.rotation;
			obj.transform.parent = gameObject.transform;
			radarContact.objectonRadarGO = newContact;

			// set the correct packed sprite
			PackedSprite psprite = obj.GetComponent<PackedSprite>();
			if (psprite != null)
			{
				psprite.renderCamera = guiCam;
				// Levels 0 and 1 play animation 1. From level 2 up it plays animation 2, and from
				// level 3 the real type 0 to 6 picks a colour. Other types keep the sprite's own
				// colour.
				if(m_UpgradeLevel <= 1)
				{
					psprite.PlayAnim(1);
				}
				else if(m_UpgradeLevel > 1)
				{
					psprite.PlayAnim(2);
					if(m_UpgradeLevel > 2)
					{
						if (realBlipIdx == 0)
						{
							psprite.SetColor(Color.blue);
						}
						else if (realBlipIdx == 1)
						{
							psprite.SetColor(Color.green);
						}
						else if (realBlipIdx == 2)
						{
							psprite.SetColor(Color.red);
						}
						else if (realBlipIdx == 3)
						{
							psprite.SetColor(Color.yellow);
						}
						else if (realBlipIdx == 4)
						{
							psprite.SetColor(Color.magenta);
						}
						else if (realBlipIdx == 5)
						{
							psprite.SetColor(Color.white);
						}
						else if (realBlipIdx == 6)
						{
							psprite.SetColor(Color.cyan);
						}
					}
				}
			}
			else
			{
				Debug.LogError("Radar contact has no packed sprite on it!");
			}

			EZScreenPlacement pos = obj.GetComponent<EZScreenPlacement> ();
			if (pos != null) {
				pos.renderCamera = guiCam;
			}
			else
			{
				Debug.LogError("Radar contact has no EZ screen placement on it!");
			}

			contacts.Add(radarContact);
			return true;
		}
		else
		{
			Debug.LogError("we have run out of radar contacts, make the radars gameobjectmanager pool bigger, or have less things on the radar");
		}
		return false;
	}

	//--------------------------------------------------------
	//
	//--------------------------------------------------------
	public HUDContact RegisterContact(GameObject newContact, int blipIdx)
	{
		// The radar gets the type clamped to the upgrade level (level 3 with type 5 gives 3),
		// while the colour and HUD icon use the real type.
		int realBlipIdx = blipIdx;
		if(blipIdx > m_UpgradeLevel)
		{
			blipIdx = m_UpgradeLevel;
		}
			
		// Both registrations always run, so a failure in one pool can still leave the other
		// holding a contact. RemoveContact frees whichever one exists.
		bool radarResult = RegisterRadarContact(newContact, blipIdx, realBlipIdx);
		HUDContact result = RegisterHudContact(newContact, realBlipIdx);
				
		if (!radarResult || result == null) {
			Debug.LogError("Radar or HUD Contact wasn't returned: " + contactPool.numFreeObjects + ", " + HUDcontactPool.numFreeObjects);
		}
		
		return result;
	}

	//--------------------------------------------------------
	//
	//--------------------------------------------------------
	void FreeHudContact(GameObject oldContact)
	{
		HUDContact contactRef = null;
		if(HUDcontacts != null)
		{
			for (int i = 0; i < HUDcontacts.Count; i++)
			{
				// Matches by the tracked GameObject, and only the first match is freed.
				if (HUDcontacts[i].objectonRadarGO == oldContact)
				{
					contactRef = HUDcontacts[i];
					break;
				}
			}
			
			if (contactRef != null) {
				contactRef.Deactivate();
				
				// remove it from the list
				HUDcontacts.Remove(contactRef);
				
				// free it back int othe pool
				HUDcontactPool.FreeObject(contactRef.gameObject);
			}
		}
	}
	
	//--------------------------------------------------------
	//
	//--------------------------------------------------------
	public void RemoveContact(GameObject oldContact)
	{
		// find it in the list
		RadarContact contactRef = null;

		if(contacts != null)
		{
			for (int i = 0; i < contacts.Count; i++)
			{
				if (contacts[i].objectonRadarGO == oldContact)
				{
					contactRef = contacts[i];
					break;
				}
			}
			
			if (contactRef != null)
			{
				// remove it from the list
				contacts.Remove(contactRef);
				
				// free it back int othe pool
				contactPool.FreeObject(contactRef.gameObject);
			}
		}
		
		FreeHudContact(oldContact);
	}

	public void SetUpgradeLevel(int a_NewLevel)
	{
		m_UpgradeLevel = a_NewLevel;
	}
	
	public void SetPersistent()
	{
		// -1 is a sentinel that Update compares exactly. It stops fading and leaves the material
		// alpha at its last value.
		blipFadeTime = -1.0f;
	}
	
	public void SetRadarRange(float a_NewRange)
	{
		radarRadius = a_NewRange;
	}


	void Awake()
	{
		// create the list to hold all the contacts
		contacts = new List<RadarContact>();
		
		HUDcontacts = new List<HUDContact>();
		
		if (guiCam == null)
		{
			Debug.LogError("Radar needs its gui camera pointer set");
		}
		if (mainCamera == null)
		{
			Debug.LogError("Radar needs its main camera pointer set");
		}

		// These overwrite any values set in the inspector.
		radarScreenOffset.x		= 0.0f;
		radarScreenOffset.y		= 0.0f;
		radarScreenOffset.z		= 160.0f;
		radarFOVx				= 0.0035f;
		radarFOVy				= 0.0076f;

		sTK	= scrTimeKeeper.Instance;
		if (sTK == null)
		{
			Debug.LogError("Radar cannot find a GameObject in the scene with a scrTimeKeeper component in its heirarchy. It needs one");
		}
			
		if (contactPool == null)
		{
			Debug.LogError("radar has not got its radar contacts pool assigned");
		}
		if (HUDcontactPool == null)
		{
			Debug.LogError("radar has not got its HUD contacts pool assigned");
		}
	}
	
	void UpdateHudContacts()
	{
		Quaternion qViewCameraRot = Quaternion.Inverse (mainCamera.transform.rotation);
		for (int i = 0; i < HUDcontacts.Count; i++)
		{			
			Vector3 enemyPos = HUDcontacts[i].objectonRadarGO.transform.position;
			enemy enemyObj = HUDcontacts[i].objectonRadarGO.GetComponent<enemy>();
			if(enemyObj != null)
			{
				enemyPos += enemyObj.HudIconOffset;
			}
			
			Vector3 vToEnemy = enemyPos - mainCamera.transform.position;
			Vector3 vToEnemyInCamSpace = qViewCameraRot * vToEnemy;
			
			// are we wihtin the viewport of the main camera, this takes into consideration the FOV settings for the camera.
			Vector3 screenPos = mainCamera.WorldToScreenPoint(enemyPos);
			bool offScreen = false;

			// Behind the camera (negative camera-space z) the projection is mirrored, so the
			// marker is pinned to the left or right border depending on which side the object is
			// on.
			if(vToEnemyInCamSpace.z < 0)
			{
				if(vToEnemyInCamSpace.x < 0)
				{
					HUDcontacts[i].SetLeft();
					screenPos.x = borderOffset;
					offScreen = true;
				}
				else
				{
					HUDcontacts[i].SetRight();
					screenPos.x = Screen.width - borderOffset;
					offScreen = true;
				}
			}
			else
			{
				Vector3 viewPos = mainCamera.WorldToViewportPoint (enemyPos);
				if (viewPos.x < 0)
				{
					// left of screen
					HUDcontacts[i].SetLeft();
					screenPos.x = borderOffset;
					offScreen = true;
				}
				else if (viewPos.x > 1)
				{
					// right of screen
					HUDcontacts[i].SetRight();
					screenPos.x = Screen.width - borderOffset;
					offScreen = true;
				}
				else
				{
					HUDcontacts[i].SetCentre();
				}
			}
		
			if (offScreen)
			{
				// now correct the Z
				Vector3 temp = vToEnemyInCamSpace;
				temp.y = 0.0f;
				float zDist = temp.magnitude;
				Vector3 adjustedPos;
				adjustedPos.x = 0.0f;
				adjustedPos.z = zDist;
				adjustedPos.y = vToEnemyInCamSpace.y;
				// Fixed projection height for off-screen markers. An object 10 above the camera at
				// a horizontal distance of 100 gives 10 × 400 / 100 = 40 pixels above the screen
				// middle.
				float theight = 400;
				float adjusted = adjustedPos.y * (theight / adjustedPos.z);
				adjusted = adjusted + (Screen.height/2.0f);
				screenPos.y = adjusted;
			}

			float range = vToEnemy.magnitude;
			HUDcontacts[i].range = range;

			if(range < m_WarningDistance)
			{
				HUDcontacts[i].UpdateFlashState(true);
			}
			else
			{
				HUDcontacts[i].UpdateFlashState(false);
			}

			// Keeps markers out of the bottom quarter; on an 800-pixel screen, y never goes below
			// 200.
			if(screenPos.y < Screen.height * 0.25f)
			{
				screenPos.y = Screen.height * 0.25f;
			}

			EZScreenPlacement ezPlacement = HUDcontacts[i].GetEZPlacement();
			ezPlacement.screenPos.x = screenPos.x;
			ezPlacement.screenPos.y = screenPos.y;
			ezPlacement.screenPos.z = 1.0f;
			ezPlacement.PositionOnScreen();
		}
	}
	
	void Update ()
	{
		// The radar anchors are projected only once, on the first Update. Moving the anchors or
		// changing resolution afterwards is not picked up.
		if(initRadarPoints)
		{
			// set up the centre of the radar...
			// get the centre of the radar in world units
			// get us a point either end
			// get the 4x difference between these 2 spots
			// get the distance in world units from the middle to the 1x screen space - distance from the middle of the screen to 1x space outside the screen
			// get the distance in world units from the middle to the 1x screen space + distance from the middle of the screen to 1x space outside the screen
			// etc..

			// 1) get the middle of the radar in screen space
			centre = guiCam.WorldToScreenPoint(m_RadarCenter.position);
			leftScreenPos = guiCam.WorldToScreenPoint(m_RadarLeft.position);
			topScreenPos = guiCam.WorldToScreenPoint(m_RadarTop.position);
			bottomScreenPos = guiCam.WorldToScreenPoint(m_RadarBottom.position);

			// x is stored relative to the screen's horizontal middle, and y is measured from the
			// screen bottom as WorldToScreenPoint gives it.
			radarCentrePos.x = centre.x - Screen.width / 2.0f;
			radarCentrePos.y = centre.y;
			radarCentrePos.z = 1.0f;

			// get the 2x difference
			radarXScale = centre.x - leftScreenPos.x;
			radarYTopScale = topScreenPos.y - centre.y;
			radarYBottomScale = centre.y - bottomScreenPos.y;
			initRadarPoints = false;
		}

		Vector3 radarContactPosWorld;

		EZScreenPlacement ezPlacement;
		// PULSING
		float diff = sTK.f_time - lastPulseTime;
		if (diff > radarPulseFrequency)
		{
			lastPulseTime = sTK.f_time;
			radarAnim.DoAnim(radarAnim.defaultAnim);
		}

		// BLIP FADING
		if (blipFadeTime != -1.0f)
		{
			Color colour = blipMaterial.GetColor ("_TintColor");
			if (diff < blipFadeTime)
			{
				float fAlpha = (blipFadeTime - diff) / blipFadeTime;
				colour.a = fAlpha;
			}
			else
			{
				colour.a = 0;
			}

			blipMaterial.SetColor ("_TintColor", colour);
		}

		// ROTATE OURSELVES FOR PITCH AND ROLL - need to do it here so it updates very frame
		Vector3 vEuler =  mainCamera.transform.eulerAngles;
		// Keeps only the camera's yaw; the inverse turns contacts so the radar stays aligned with
		// the camera heading.
		vEuler.x = vEuler.z = 0;
		Quaternion qRot = Quaternion.Euler(vEuler);

		qRot = Quaternion.Inverse(qRot);

		// reset
		radarFOVx = 0.0035f;
		radarFOVy = 0.0076f;

		bool warnActive = false;

		// CONTACTS - do these all after pitch and rolling so that its all synced
		for(int i=0; i<contacts.Count; i++)
		{
			radarContactPosWorld = (contacts[i].objectonRadarGO.transform.position - m_DropshipPos.position);
			// Height is dropped first, so range and clamping use horizontal distance only.
			radarContactPosWorld.y = 0.0f;
			// move it to being relative to the radar
			ezPlacement = contacts[i].GetComponent<EZScreenPlacement>();
			ezPlacement.screenPos = radarCentrePos;

			// clamp the contact onto the edge of the radar...
			// do this before the pitch and roll, its in dropship space
			float range = radarContactPosWorld.magnitude;
			contacts[i].range = range;

			// Only the first type-1 contact inside warning distance calls StartWarnings. This
			// repeats every frame while one stays in range, and ResetWarnings runs every frame
			// when none is.
			if(contacts[i].realId == 1 && range < m_WarningDistance && !warnActive)
			{
				warnActive = true;
				m_Warnings.StartWarnings();
			}

			// Beyond radarRadius the offset is scaled onto the rim; with radius 50 and range 100,
			// x and z are halved. range is above radarRadius here, so it is never zero.
			if(range > radarRadius)
			{
				radarContactPosWorld.x = radarContactPosWorld.x * (radarRadius/range);
				radarContactPosWorld.z = radarContactPosWorld.z * (radarRadius/range);
			}

			// rotate into the radar's orientation
			radarContactPosWorld = qRot * radarContactPosWorld;

			// get it back into range from 1 (at the radars edges) to n at the max range
			Vector3 scaled = radarContactPosWorld / radarRadius;		// divide by the maximum range radar values

			// extend it out to the borders
			scaled.x *=radarXScale;
			// After the division, x and z lie in -1..1. Top and bottom have separate pixel scales,
			// so the radar need not be vertically centred: 25 units ahead on a radius of 50 lands
			// half of radarYTopScale above the centre.
			if(scaled.z >= 0.0f)
			{
				scaled.z *=radarYTopScale;
			}
			else
			{
				scaled.z *=radarYBottomScale;
			}
			radarContactPosWorld = scaled;

			// add to the radar position
			ezPlacement.screenPos.x += radarContactPosWorld.x;
			// World z maps to screen y.
			ezPlacement.screenPos.y += radarContactPosWorld.z;

			// place it on the screen
			ezPlacement.PositionOnScreen();
		}

		// refresh the hud contacts
		UpdateHudContacts();

		if(!warnActive)
		{
			m_Warnings.ResetWarnings();
		}
	}
}
