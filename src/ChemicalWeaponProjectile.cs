/*
 * A projectile that stays active through hits and ignores contact with the chemical weapon and
 * ground layers.
 */
using UnityEngine;

public class ChemicalWeaponProjectile : Projectile {
		
	protected override void Awake() {
		base.Awake();
		
		if (sTK == null) {
			sTK = scrTimeKeeper.Instance;
		}
	}
	
	protected override void DoCollision(GameObject hitObject) {
		if (hitObject != null) {
			if (hitObject.layer == ChemicalWeaponManager.m_ChemicalWeaponLayer || hitObject.layer == ChemicalWeaponManager.m_GroundLayer) {
				return;
			}
			
			base.DoCollision(hitObject);
			
			// Reactivates the object and its children after base handling.
			gameObject.SetActiveRecursively(true);
		}
	}
	
	protected override void DisableProjectile() { // Don't disable anything about the chemical weapon
	}
}
