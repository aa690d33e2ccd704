using UnityEngine;

/// <summary>
/// The unit component every AI actor (and the player's dropship, through Dropship) carries:
/// health, unit type, radar/HUD registration and death. A hit that takes the health to zero kills
/// the unit: its behaviour is told to Die, its death effect plays and the LevelManager counts the
/// kill and returns the unit to its pool.
/// </summary>
public class enemy : MonoBehaviour
{
	public Util.UnitType m_UnitType = Util.UnitType.Alien;

	public float m_MaxHealth = 100.0f;
	public float m_CurrentHealth = 100.0f;

	/// <summary>
	/// Set true each time the unit is handed out by a pool; false once it has been killed.
	/// </summary>
	public bool m_ImAlive = true;

	// Effect played where the unit dies (humans get theirs from HumanContainerModelManager).
	public scrParticleEffectManager deathFX;

	// Added to the unit's position for its HUD icon (e.g. to float it over the head).
	public Vector3 HudIconOffset = Vector3.zero;

	// The player's own dropship is never put on the radar.
	public bool m_ShowOnRadar = true;

	// Health the unit is set up with; a wave's health multiplier scales this.
	[HideInInspector]
	public float m_BaseMaxHealth;

	protected RadarPulse m_Radar;
	protected HUDContact m_HudContact;
	protected bool m_OnRadar = false;

	void Awake()
	{
		m_BaseMaxHealth = m_MaxHealth;
	}

	void OnEnable()
	{
		// A unit coming out of its pool starts over with full health.
		m_CurrentHealth = m_MaxHealth;
		m_ImAlive = true;
	}

	void OnDisable()
	{
		RemoveFromRadar();
	}

	/// <summary>
	/// Lowers the health by damage. At zero the unit dies (once): see Kill. The dropship's health
	/// stops at zero and ends the level.
	/// </summary>
	public virtual void TakeHit(GameObject owner, int damage, WeaponTypes weaponType)
	{
		if(!m_ImAlive)
			return;

		m_CurrentHealth -= damage;

		if(m_CurrentHealth <= 0)
		{
			m_CurrentHealth = 0;
			Kill(owner, weaponType);
		}
	}

	/// <summary>
	/// Death of the unit: it stops being alive, leaves the radar, plays its death effect, its
	/// behaviour is told to Die, and the LevelManager counts it and returns it to its pool (a
	/// walker plays its death first and returns itself).
	/// </summary>
	protected virtual void Kill(GameObject owner, WeaponTypes weaponType)
	{
		m_ImAlive = false;

		if(m_UnitType == Util.UnitType.Player)
		{
			// The dropship is destroyed: the level is lost, unless the lose condition is off.
			Dropship dropship = this as Dropship;
			if(dropship != null && dropship.m_DissableLoseCondition)
			{
				m_ImAlive = true;
				return;
			}

			if(LevelManager.m_LevelManager != null)
				LevelManager.m_LevelManager.EndGame();
			return;
		}

		RemoveFromRadar();
		PlayDeathFX();

		ai_BehaviourCollection behaviour = GetComponent<ai_BehaviourCollection>();
		if(behaviour != null)
			behaviour.Die();

		if(LevelManager.m_LevelManager != null)
		{
			LevelManager.m_LevelManager.OnUnitKilled(m_UnitType, gameObject, owner, weaponType);
		}
	}

	protected void PlayDeathFX()
	{
		if(deathFX == null)
			return;

		scrParticleEffect effect = deathFX.GetFreeEffect();
		if(effect != null)
		{
			effect.gameObject.SetActiveRecursively(true);
			effect.transform.position = transform.position;
			effect.targetPos = transform.position;
			effect.transform.rotation = transform.rotation;
			effect.TriggerEffect(gameObject);
		}
	}

	/// <summary>
	/// Puts the unit on the radar and the HUD (called each time a pool hands it out).
	/// </summary>
	public void RegisterOnRadar()
	{
		if(!m_ShowOnRadar || m_UnitType == Util.UnitType.Player)
			return;

		if(m_Radar == null)
			m_Radar = (RadarPulse)FindObjectOfType(typeof(RadarPulse));

		if(m_Radar == null)
			return;

		RemoveFromRadar();
		m_HudContact = m_Radar.RegisterContact(gameObject, GetRadarBlipIndex());
		m_OnRadar = true;
	}

	public void RemoveFromRadar()
	{
		if(m_OnRadar && m_Radar != null)
		{
			m_Radar.RemoveContact(gameObject);
		}
		m_OnRadar = false;
		m_HudContact = null;
	}

	/// <summary>
	/// Blip by unit: 0 humans, 1 units that end the game at the dropship (zombies, crawlers; their
	/// HUD icons pulse), 2 aliens and snipers, 3 drones and teleporters, 4 walkers, 5 anything else.
	/// </summary>
	private int GetRadarBlipIndex()
	{
		switch(m_UnitType)
		{
			case Util.UnitType.Human:
				return 0;
			case Util.UnitType.Zombie1:
			case Util.UnitType.Zombie2:
			case Util.UnitType.Crawler:
				return 1;
			case Util.UnitType.Alien:
			case Util.UnitType.Sniper:
				return 2;
			case Util.UnitType.Drone:
			case Util.UnitType.ChemicalWeapon:
				return 3;
			case Util.UnitType.Walker:
				return 4;
			default:
				return 5;
		}
	}

	/// <summary>
	/// Where this unit's HUD icon sits: 0 off the left of the screen, 1 on screen, 2 off the
	/// right (the side Warnings.ShowDamageTaken flashes). A unit without a HUD icon counts as on
	/// screen.
	/// </summary>
	public int GetHudContactType()
	{
		if(m_HudContact != null && m_HudContact.objectonRadarGO == gameObject)
			return m_HudContact.GetSpritePosition();

		return 1;
	}
}
