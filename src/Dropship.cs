/*
 * Keeps a dropship's health on two progress bars and regenerates it after a quiet period. A zombie
 * or crawler entering its trigger ends the game. Each hit resets the regeneration countdown and
 * passes the attacker's HUD contact type to the warning system.
 */
using UnityEngine;

public class Dropship : enemy {

	public bool m_DissableLoseCondition = false;
	public UIProgressBar m_HealthBarLeft;
	public UIProgressBar m_HealthBarRight;
	private float m_LastHitCountdown;
	public float m_RechargeDelay = 3.0f;
	public int m_RechargeRate;
	public Warnings m_WarningSystem;

	private void OnTriggerEnter(Collider other)
	{
		enemy myEnemy = other.gameObject.GetComponent<enemy>();
		if(myEnemy != null)
		{
			// Only these three unit types end the game; any other enemy entering the trigger is
			// ignored.
			if (myEnemy.m_UnitType == Util.UnitType.Zombie1 || myEnemy.m_UnitType == Util.UnitType.Zombie2 || myEnemy.m_UnitType == Util.UnitType.Crawler)
			{
				LevelManager.m_LevelManager.EndGame();
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		m_HealthBarLeft.Value = m_CurrentHealth / m_MaxHealth;
		m_HealthBarRight.Value = m_CurrentHealth / m_MaxHealth;
	}

	public void SetHealthValues(int a_MaxHealth)
	{
		m_MaxHealth = a_MaxHealth;
		m_CurrentHealth = a_MaxHealth;
	}
	
	public override void TakeHit(GameObject owner, int damage, WeaponTypes weaponType)
	{
		base.TakeHit(owner, damage, weaponType);
		m_HealthBarLeft.Value = m_CurrentHealth / m_MaxHealth;
		m_HealthBarRight.Value = m_CurrentHealth / m_MaxHealth;
		// Restarting the countdown holds off regeneration until m_RechargeDelay seconds pass
		// without a hit.
		m_LastHitCountdown = m_RechargeDelay;
		int myHUDContact = owner.GetComponent<enemy>().GetHudContactType();
		m_WarningSystem.ShowDamageTaken(myHUDContact);
	}
	
	// Update is called once per frame
	private void Update () 
	{
		m_LastHitCountdown -= Time.deltaTime;
		// With m_RechargeRate 10 and a 0.02-second frame, health rises by 0.2 per frame.
		if (m_LastHitCountdown <= 0.0f && m_CurrentHealth < m_MaxHealth)
		{
			m_CurrentHealth += m_RechargeRate * Time.deltaTime;
			m_HealthBarLeft.Value = m_CurrentHealth / m_MaxHealth;
			m_HealthBarRight.Value = m_CurrentHealth / m_MaxHealth;
			if (m_CurrentHealth > m_MaxHealth) 
			{
				m_CurrentHealth = m_MaxHealth;
			}
		}
	}
}
