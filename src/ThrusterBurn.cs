/*
 * Runs a timed engine burn that uses up one unit of ammo per firing and damages nearby objects
 * while it lasts. Start finds each thruster's "Flame" and "shockwave" children and stores them in
 * arrays that share the Thrusters indices. Fire begins a burn and turns on the flame and central
 * particles and the camera effect. While the burn lasts, Update places each thruster's shockwave
 * where a ray from its flame meets a surface and damages colliders in range. Once maxBurnTime has
 * passed, Update switches every effect off. Start must run before Fire, because Fire reads the
 * time from sTK.
 */
using UnityEngine;

public class ThrusterBurn : MonoBehaviour
{
	public GameObject owner = null;
	public GameObject[] Thrusters;
	public int m_ammoCount;
	public float maxBurnTime;
	public GameObject[] CentralFX; 						//if it only fires on blasts this should work
	public ThrusterBurnDistortEffect cameraFX;
	public float blastRadius;
	public float damagePerSecond;
		
	private scrTimeKeeper sTK;
	/// <summary>
	/// Holds the f_time value read from sTK when the burn began; Update measures the burn length
	/// from it.
	/// </summary>
	private float burnStartTime;
	private bool bBurning;
	/// <summary>
	/// Each slot matches the thruster at the same index and stays null if that thruster has no
	/// child with the matching name.
	/// </summary>
	private GameObject[] flames;
	private GameObject[] shockWaves;

	public void Fire()
	{
		// A call made during a burn does nothing and spends no ammo, so a burn cannot be extended
		// or restarted early.
		if (m_ammoCount > 0 && !bBurning)
		{
		m_ammoCount--;
		bBurning = true;
		burnStartTime = sTK.f_time;
		setEmitters(flames,true); 
		setEmitters(CentralFX,true); 
		cameraFX.enabled = true;
		}
	}

	

	// Use this for initialization
	void Start () 
	{
		sTK = scrTimeKeeper.Instance;
		if (sTK == null) Debug.LogError("ThrusterBurn cannot find a GameObject in the scene with a scrTimeKeeper. It needs one");
		
		flames = new GameObject[Thrusters.Length];
		Transform t;
		for (int idx=0; idx<Thrusters.Length; idx++)
		{
			// Takes the first direct child whose name matches exactly; deeper descendants are not
			// searched.
			for (int j=0; j<Thrusters[idx].transform.GetChildCount();j++ )
			{
				t = Thrusters[idx].transform.GetChild(j);
				
				if (t.name == "Flame")
				{
					flames[idx] =  t.gameObject;
					break;
				}
			}
		}

		shockWaves = new GameObject[Thrusters.Length];
		for (int idx=0; idx<Thrusters.Length; idx++)
		{
			for (int j=0; j<Thrusters[idx].transform.GetChildCount();j++ )
			{
				t = Thrusters[idx].transform.GetChild(j);
				
				if (t.name == "shockwave")
				{
					shockWaves[idx] =  t.gameObject;
					break;
				}
			}
		}

		bBurning = false;
	}

	public int GetAmmo() { return m_ammoCount;}

	void setEmitters(GameObject[] emitterGOs, bool bEmit)
	{
		foreach (GameObject go in emitterGOs)
		{
			// Includes particle emitters on the object itself and on all of its descendants.
			ParticleEmitter[] emitters = go.GetComponentsInChildren<ParticleEmitter>();
			foreach (ParticleEmitter e in emitters)
			{
				e.emit = bEmit;
			}
		}
	}

	void burnThings()
	{
		Collider[] cols = Physics.OverlapSphere(transform.position, blastRadius);
		for (int idx=0; idx<cols.Length; idx++)
		{
			scrHitFX hFX = cols[idx].GetComponent<scrHitFX>();
			if (hFX != null)
			{
				if ( hFX.canTakeDamage )
				{
					// Damage is scaled by the frame's delta time so that it adds up per second;
					// for example, 30 per second over a 0.02 frame deals 0.6.
					hFX.TakeHitFloat(owner, damagePerSecond * sTK.f_deltaTime,WeaponTypes.EngineBlast  );
					hFX.SetOnFire(owner, true);
					// just setting them on fire quickly
				}
			}
		}
	}
	// Update is called once per frame
	void Update () 
	{
		if (bBurning)
		{
			float howLong = sTK.f_time-burnStartTime;
			if (howLong > maxBurnTime)
			{
				bBurning = false;
				setEmitters(flames,false);
				setEmitters(shockWaves, false);
				setEmitters(CentralFX,false);
				cameraFX.enabled = false;
			}
			else
			{
				Vector3 tSource, tTarget;
				for (int i=0; i<flames.Length; i++)
				{
					// The ray starts 5 units along the flame's up axis and reaches 20 units
					// further, so surfaces between 5 and 25 units out are found.
					tSource = flames[i].transform.position + flames[i].transform.up*5f;
					tTarget = tSource + flames[i].transform.up*20f;
					
					RaycastHit hit;
					int mask = LayerMask.NameToLayer("ground");
					if (Physics.Raycast(tSource, flames[i].transform.up, out hit, 20f))
					{
						// Pulled back 0.1 toward the flame, with the shockwave's up axis turned to
						// the surface normal.
						shockWaves[i].transform.position = hit.point + flames[i].transform.up * -0.1f;
						shockWaves[i].transform.rotation = Quaternion.LookRotation(Vector3.forward, hit.normal);
						// Switches the whole shockWaves array, so the last flame in the loop
						// decides the emitter state that is left for the frame.
						setEmitters(shockWaves,true);
						// turn on shock wave
					}
					else
					{
						setEmitters(shockWaves,false);
					}
					
					
				}
				burnThings();
			}
			
		}
	}
}
