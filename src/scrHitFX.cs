/*
 * Forwards hits to an enemy or DestructibleObject found among this object's children, briefly
 * swaps the renderer's main textures for a shared hit texture, and deals damage over time while
 * burning. TakeHit starts a flash, and Update counts it down on the scrTimeKeeper clock before
 * restoring the textures saved in Start. SetOnFire starts or refreshes a burn, which Update feeds
 * through TakeHitFloat as whole hits. A flag set in TakeHit and cleared at the end of Update
 * allows one accepted hit between Update calls.
 */
using UnityEngine;

public class scrHitFX : MonoBehaviour {
	public scrParticleEffectManager hitFX;
	public bool canTakeDamage;
	public bool isImmovable;
	public Material hitMaterial;
	private float showHitMaterialTimeLeft;
	/// <summary>
	/// Seconds the hit texture stays on after a hit; a value of 0 in showHitMaterialTimeLeft means
	/// no flash is running.
	/// </summary>
	private float timeToFlashHitMat=0.05f;
	
	Material[] previousMaterials;
	Material[] currentMaterials;
	Texture2D[] originalTextures;
	
	Renderer rendererWithMaterials;
	
	private scrTimeKeeper sTK;
	
	
	private bool bOnFire;
	private float onFireTime;
	public GameObject onFireFX;
	
	private GameObject fireBug;
	private float maxOnFireTime=5.0f;
	
	public float fireDamagePerSecond;
	
	private bool bIsTakingDamage;
	private float cumulativeDamage;
	
	protected enemy compEnemy;
	protected DestructibleObject compDestruct;
	
	void Start(){
		compEnemy=GetComponentInChildren<enemy>();
		compDestruct=GetComponentInChildren<DestructibleObject>();
		
		canTakeDamage=(compEnemy!=null || compDestruct!=null);
		// True whenever an enemy is present, because && binds tighter than ||; with only a
		// destructible, it follows that object's own isImmovable flag.
		isImmovable=(compEnemy !=null || compDestruct!=null && compDestruct.isImmovable);
		
		showHitMaterialTimeLeft=0;
		
		sTK=scrTimeKeeper.Instance;
		
		if(sTK==null){
			Debug.LogError("scrHitFx->start cannot find a GameObject in the scene with a scrTimeKeeper component in its heirarchy. It needs one");
		}
		

		rendererWithMaterials=null;	

		if(hitMaterial!=null){
			rendererWithMaterials=GetComponentInChildren<Renderer>();
			if(rendererWithMaterials!=null){
				currentMaterials=new Material[rendererWithMaterials.materials.Length];
				// The textures are saved once here, so later flashes and OnDisable can put them
				// back by index.
				originalTextures=new Texture2D[rendererWithMaterials.materials.Length];	
				
				for(int i=0;i<rendererWithMaterials.materials.Length;i++){
					currentMaterials[i]=hitMaterial;
					originalTextures[i]=(Texture2D)rendererWithMaterials.materials[i].mainTexture;
				}
					
				previousMaterials=rendererWithMaterials.materials;
				
			}
		}
		
		bOnFire=false;
		cumulativeDamage=0;
		bIsTakingDamage=false;
	}
	
	
	void OnDisable(){
		// Puts the saved textures back so an object disabled mid-flash does not keep the hit
		// texture.
		if(rendererWithMaterials!=null){
			for(int i=0;i<rendererWithMaterials.materials.Length;i++){
				rendererWithMaterials.materials[i].mainTexture=originalTextures[i];
			}
		}
	}
	
	void  SwapHitMaterial(bool toCurrent){
		if(toCurrent){
			Texture2D hitText=HitTextureHelper.Instance.m_HitTexture;
			for(int i=0;i<rendererWithMaterials.materials.Length;i++){
				rendererWithMaterials.materials[i].mainTexture=hitText;
			}
		}else{
			for(int i=0;i<rendererWithMaterials.materials.Length;i++){
				rendererWithMaterials.materials[i].mainTexture=originalTextures[i];
			}
		}
	}

	public void TakeHit(GameObject shooter, int damage, WeaponTypes weaponType) {
		// Further hits arriving before Update clears this flag are dropped, damage included.
		if (!bIsTakingDamage) {
			bIsTakingDamage = true;
			if (compEnemy != null) {
				compEnemy.TakeHit(shooter, damage, weaponType);
			}

			if (compDestruct != null) {
				compDestruct.TakeHit(shooter, damage, weaponType);
			}

			bool killNow = false;
			if (compEnemy != null) {
				if (!compEnemy.gameObject.active || compEnemy.m_CurrentHealth <= 0) {
					killNow = true;
				}
			}

			// There is no flash if the hit killed or deactivated the enemy, or if a flash is
			// already counting down; a running flash is not extended.
			if (!killNow && rendererWithMaterials != null && showHitMaterialTimeLeft == 0) {
				showHitMaterialTimeLeft = timeToFlashHitMat;

				SwapHitMaterial(true);
			}
		}
	}
	
	public void TakeHitFloat(GameObject shooter, float damage, WeaponTypes weaponType){	//Allows construction of integral hit damage from discrete incremental damages. Used for On Fire damage.
		cumulativeDamage+=damage;
		
		// Example: at 0.2 damage per frame the sum reaches 1.2 after six frames, so 1 is applied
		// and 0.2 carries over; a sum of exactly 1.0 waits for the next increment.
		if(cumulativeDamage>1){
			int integralDamage=Mathf.FloorToInt(cumulativeDamage);
			cumulativeDamage-=integralDamage;
			TakeHit(shooter,integralDamage, weaponType);
		}
	}
	
	public void SetOnFire(GameObject shooter, bool bBurning){
		if(bBurning && onFireFX!=null){
			fireBug=shooter;
			
			// Emitters start only on the first ignition; repeat calls only refresh the start time
			// below, which extends the burn.
			if(!bOnFire){
				ParticleEmitter[] onFireEmitters=onFireFX.GetComponentsInChildren<ParticleEmitter>();
				foreach(ParticleEmitter emitter in onFireEmitters){
					emitter.emit=true;
				}			
			}
			
			onFireTime=sTK.f_time;
			bOnFire=true;		
		}else{
			if(bOnFire && onFireFX!=null){
				ParticleEmitter[] onFireEmitters=onFireFX.GetComponentsInChildren<ParticleEmitter>();
				foreach(ParticleEmitter emitter in onFireEmitters){
					emitter.emit=false;
				}		
			}

			bOnFire=false;
		}	
		
	}
	
	void  Update (){
		if(hitMaterial!=null && rendererWithMaterials!=null && showHitMaterialTimeLeft>0){
			showHitMaterialTimeLeft-=sTK.f_deltaTime;
			
			if(showHitMaterialTimeLeft<=0){
				showHitMaterialTimeLeft=0;
				
				SwapHitMaterial(false);
			}
		}
		
		if(bOnFire){
			// The burn ends maxOnFireTime seconds after the latest SetOnFire(true); until then,
			// each frame adds fireDamagePerSecond times the frame time.
			if(sTK.f_time-onFireTime>maxOnFireTime){
				SetOnFire(fireBug,false);
			}else{
				Debug.Log("Taking fire damage from engine blast. Firebug = [" + (fireBug!=null ? fireBug.name : "none") + "], on gameobject [" + gameObject.name + "].", gameObject);
				TakeHitFloat(fireBug,(fireDamagePerSecond*sTK.f_deltaTime), WeaponTypes.EngineBlast);
			}
		}
		
		if(bIsTakingDamage){
			bIsTakingDamage=false;
		}
	}
		
}
