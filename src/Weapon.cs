/*
 * Runs one selectable weapon. It keeps a loaded magazine (roundsLeft) and a reserve
 * (m_TotalAmmoCount, where -1 refills without being used up), spaces shots with timers read from
 * the shared scrTimeKeeper, and produces pooled projectiles, raycast hits, railgun and beam
 * trails, rocket launches or engine blasts. Callers pass the fire button's state on each call to
 * FireWeapon1Individual or FireSpecialWeapon. These decide whether a shot fires, call
 * fireProjectile, take a round from the magazine and start a timed reload when it empties. Update
 * then finishes reloads after timeToReload, winds automatic weapons down once fire calls stop,
 * redraws the mortar trajectory guide and ends camera shake. Start must run before any fire call
 * because it resolves sTK, the audio manager, the ammo script, the remote-detonation list and the
 * aim line buffer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Set by UpdateTrajectoryGuide to the horizontal target distance divided by the shell's
    /// horizontal movement per unit of its time variable. FireWeapon1Individual subtracts
    /// timedImpactSoundPreDelay from it to get the delay for the timed impact sound.
    /// </summary>
    protected float timeOfFlight;
    public GameObject owner;
    public WeaponTypes type;
    public bool m_AlienWeapon;
    public Crosshair crosshair;
    /// <summary>
    /// Maximum distance of the aiming raycasts in fireRailgun, fireRay, LaunchRocket and
    /// GetCrosshairTargetDir. When a ray hits nothing, the trail or target point is placed this far
    /// along the aim direction.
    /// </summary>
    float weaponRange = 250.0f;
    public string weaponName;
    public string weaponStatus;
    public scrParticleEffectManager particleEffectProjectile;
    public GameObject projectileOrigin;
    public float muzzleVelocity;
    public Vector3 originOffset;
    /// <summary>
    /// A sound index of -1 means no such sound, and each use checks for -1 before calling the audio
    /// manager.
    /// </summary>
    public int fireSoundIndex = -1;
    public int fireWindUpSoundIndex = -1;
    public int fireLoopSoundIndex = -1;
    public int fireWindDownSoundIndex = -1;
    public float fireRate = 1.0f;
    /// <summary>
    /// fireProjectile counts its calls in bulletsFiredSinceLastProjectile and takes a pooled
    /// projectile only on every Nth call. With 3, calls 1 and 2 only play the firing effects, and
    /// call 3 spawns a projectile and resets the counter to 0.
    /// </summary>
    public int projectileFireRate = 1;
    public int magazineSize = 1;
    public float timeToReload = 1.0f;
    public bool m_Available = true;
    public scrParticleEffectManager defaultParticleEffectImpact;
    public GameObjectPoolManager projectilePool;
    public scrAudioMute audioManagerScript;
    public Renderer muzzleFlash;

    /// <summary>
    /// FireWeapon1Individual moves this from 0 to 1 on the first automatic press. It moves from 1
    /// to 2 once the wind-up has run, or at once when there is no wind-up sound. WindDownWeapon
    /// returns it to 0. OnDisable leaves it at -1, which no firing branch acts on until
    /// WindDownWeapon runs.
    /// </summary>
    int windUpState = 0;            // 0 is off, -1 is wind down off, 1 is the wind up (pitch changing in the wind up), 2 is the firing looping
    public float minSpreadAngle = 0.0f;
    public float maxSpreadAngle;
    /// <summary>
    /// Half-angle in degrees of the spread cone used by getBulletSpread. It starts at
    /// minSpreadAngle and rises toward maxSpreadAngle while the automatic fire loop runs.
    /// </summary>
    float currSpreadAngle = 0.0f;
    public float flightTime = 1.0f;
    public float windUpTime;
    float windUpStartTime;
    float loopStartTime;
    /// <summary>
    /// SetUpgradeLevel reads both tables at the same index. Level 0 gives a 4.0 second ramp with a
    /// 0.5 pitch rise, and level 4 gives a 3.0 second ramp with a 0.9 rise.
    /// </summary>
    float[] autoCannonLoopPitchIncreaseTimes = new float[]{ 4.0f, 3.75f, 3.5f, 3.25f, 3.0f};
    float[] autoCannonLoopPitchIncreaseRange = new float[] { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f };

    public float loopPitchIncreaseTime;
    public float loopPitchIncreaseRange;
    public bool  m_DynamicCrosshair = false;

    public bool bAutomaticFire = false;
    public bool bRaycastFire = false;
    public int RaycastDamagePerHit;
    public LayerMask raycastLayerMaskNoCollide;
    /// <summary>
    /// Raycast mask covering every layer except those in raycastLayerMaskNoCollide; it is built in
    /// Awake.
    /// </summary>
    int allLayersExceptIgnoredOnes = 0;

    /// <summary>
    /// Seconds that must pass between shots. It is reset to fireRate on wind-up and wind-down, and
    /// moves toward maxFireRate during the automatic loop.
    /// </summary>
    float currFireRate;
    public float maxFireRate;

    bool m_ChangingAmmo;

    float raycastImpactForce;

    int bulletsFiredSinceLastProjectile = 0;
    /// <summary>
    /// Button state from the previous fire call. FireWeapon1Individual compares the current state
    /// with it to tell a held or released button from a fresh press.
    /// </summary>
    UIButton.CONTROL_STATE lastControlState;
    float lastFireTime = 0.0f;
    bool m_Reloading = false;
    /// <summary>
    /// Rounds in the loaded magazine, counted separately from the reserve in m_TotalAmmoCount.
    /// </summary>
    int roundsLeft;
    float reloadStartTime = 0.0f;
    public float ReloadStartTime { get { return reloadStartTime; } }
    public int MagazineSize { get { return magazineSize; } }
    public int RoundsLeft { get { return roundsLeft; } }

    /// <summary>
    /// Each fire call stamps lastTimeFireWeaponCalled. Update derives timeSinceLastFireWeaponCalled
    /// from it and winds automatic weapons down once that exceeds timeSinceFireTillWindDown.
    /// </summary>
    float lastTimeFireWeaponCalled;
    float timeSinceLastFireWeaponCalled;
    public float timeSinceFireTillWindDown;

    public bool bProjectileOnTarget = false;

    public LineRenderer aimGuide;
    public GameObject aimTarget;
    bool bAimGuideActive = false;
    /// <summary>
    /// Vertical gravity used by the trajectory guide, set to -9.8 in Start; a negative value points
    /// downward.
    /// </summary>
    float m_gravity;
    Vector3 currAimGuideVec;
    /// <summary>
    /// Number of arc segments in the trajectory guide. The line and aimLinePositions each hold
    /// m_steps + 1 points, which is 51 at this value.
    /// </summary>
    int m_steps = 50;
    public Color aimguideLeftColour;
    public GameObjectPoolManager aimGuideMgr;
    public GameObjectPoolManager aimTargetMgr;

    /// <summary>
    /// Copy of the live guide's points. fireProjectile stamps the current arc from it onto a pooled
    /// guide that stays with the fired shell.
    /// </summary>
    Vector3[] aimLinePositions;

    // camera shaking when firing
    public bool bCamShakeOnFire = false;
    public GameObject objectToShake;
    public float shakeMultiplier = 1.0f;
    /// <summary>
    /// Shake size per axis (scaled by shakeMultiplier) and shake duration. Update restores
    /// camOriginalLocalPos when the shake ends.
    /// </summary>
    Vector3 shakeAmount = new Vector3(0.25f, 0.25f, 0.25f);
    float shakeTime = 0.25f;
    bool bShaking = false;
    float shakeStartTime;
    Vector3 camOriginalLocalPos;

    // railgun values
    public float spiralRadius;
    /// <summary>
    /// Railgun spiral settings: the radius at the muzzle, the number of turns per metre of beam,
    /// and the number of vertices in each turn.
    /// </summary>
    public float numberOfLoopsPerMetre;
    public int numberOfSegmentsPerLoop = 4;

    /// <summary>
    /// Projectiles with bRemoteDet that were fired and not yet detonated. DetonateWeapon explodes
    /// all of them and empties the list.
    /// </summary>
    List<Projectile> remoteProjectiles;

    /// <summary>
    /// Target stored by InitiateChargeUp. fireRay aims at it for every weapon type except the auto
    /// cannon.
    /// </summary>
    GameObject currentTarget;
    public scrParticleEffectManager deathRayMuzzleEffect;
    scrParticleEffect currentMuzzleFX;

    public GameObject weaponObject;

    public string shootAnimString;
    public string reloadAnimStringStart;
    public string reloadAnimStringEnd;

    public ParticleSystem weaponParticleSystem;

    public Weapon() {}

    public Warnings warningSystem;

    /// <summary>
    /// When this is 0 or more, FireWeapon1Individual schedules the sound to play after the guide's
    /// time of flight minus the pre-delay.
    /// </summary>
    public int timedImpactSoundIndex = -1;
    public float timedImpactSoundPreDelay = 0.0f;

	/// <summary>
	/// Projectile component of the most recently handled projectile. Several methods overwrite it,
	/// so its value only holds within the call that set it.
	/// </summary>
	Projectile scriptProjectile;


    protected scrTimeKeeper sTK;

    /// <summary>
    /// Awake runs before Start and before any raycast, so the inverted mask is ready first. A
    /// no-collide mask holding layers 8 and 9 becomes a mask with every bit set except 8 and 9.
    /// </summary>
    void Awake() {
	    allLayersExceptIgnoredOnes = (int) raycastLayerMaskNoCollide;
        // bit complement works as exclusion because we are using an
        // in-negative int
        allLayersExceptIgnoredOnes = ~allLayersExceptIgnoredOnes;
    }

    /// <summary>
    /// Returns the reserve only, without the loaded magazine; the value is -1 when the reserve is
    /// unlimited.
    /// </summary>
    public int GetAmmoCount()
    {
        return m_TotalAmmoCount;
    }

    /// <summary>
    /// Returns the reserve plus the rounds in the magazine.
    /// </summary>
    public int GetRealAmmoCount()
    {
        return m_TotalAmmoCount + roundsLeft;
    }

	public GameObject ammoTypes;


    public ammoScript GetAmmoScript { get { return m_ammoScript; } }

    /// <summary>
    /// Reserve rounds outside the magazine. Start, ReloadQuick and ReloadWeapon refill the magazine
    /// from -1 without ever lowering it, so -1 acts as an unlimited reserve.
    /// </summary>
    public int m_TotalAmmoCount;

    ammoScript m_ammoScript;

    public ThrusterBurn engineBlast;

    // To make sure the labels in the ammotype screen are in the right spot, they
    // must be repositioned when the the ammo screen is reactivated
    void PositionOnScreenRecursively(GameObject currentObject)
    {
        // Walks the hierarchy depth first and places each object before its children, so child
        // placements run after their parent's.
        EZScreenPlacement currentPlacement = currentObject.GetComponent<EZScreenPlacement>();
        if (currentPlacement != null)
        {
            currentPlacement.PositionOnScreen();
        }

        for (int index = 0; index < currentObject.transform.GetChildCount(); index++)
        {
            PositionOnScreenRecursively(currentObject.transform.GetChild(index).gameObject);
        }

    }

    protected bool isSelected = false;

    public void Select()
    {
	    // A weapon with an empty magazine and no reserve stays unselected, and none of its model,
	    // crosshair, ammo screen or guide is shown.
	    if( StillHaveAmmo() == true )
	    {
	        isSelected = true;

	        if( weaponObject != null )
	        {
		        weaponObject.SetActiveRecursively(true);
	        }

	        // Set the weapon status for use by the HUD
	        updateWeaponStatus(false);

                // The ammo screen is activated here, before PositionOnScreenRecursively runs on it
                // below.
                ammoTypes.SetActiveRecursively(true);

	        if (crosshair != null)
	        {
	            crosshair.gameObject.SetActiveRecursively(true);
                crosshair.ResetCrosshairPositions();
	        }

            PositionOnScreenRecursively(ammoTypes);

	        if( aimGuide != null )
	        {
                Color aimStart = aimguideLeftColour;
                aimStart.a = 1.0f;
                Color aimEnd = aimStart;

                aimGuide.GetComponent<LineRenderer>().SetColors(aimStart, aimEnd);

                bAimGuideActive = true;
                // Seeds the guide's launch vector at 45 degrees up along local forward, scaled to
                // one physics step of travel. With muzzleVelocity 20 and fixedDeltaTime 0.02 it is
                // 0.4 long, about 0.283 in both y and z. UpdateTrajectoryGuide replaces it on the
                // next Update.
                currAimGuideVec = new Vector3(0.0f, 1.0f / Mathf.Sqrt(2), 1.0f / Mathf.Sqrt(2));
                currAimGuideVec = currAimGuideVec * muzzleVelocity * Time.fixedDeltaTime;
		        aimGuide.gameObject.SetActiveRecursively(true);
	        }

	        if( aimTarget != null )
	        {
                aimTarget.SetActiveRecursively( true );
	        }

	        // Deselect ends the reload warning without stopping the reload, so reselecting
	        // mid-reload shows the warning again.
	        if( m_Reloading == true )
	        {
	            warningSystem.StartReload();
	        }
	    }

    }

    public void Deselect()
    {
	    // Undoes what Select shows. A running reload keeps going and Update finishes it, but
	    // Update calls EndReload only for a selected weapon.
	    isSelected = false;
	    // safeguard to stop the weapon vents from running
        if (type == WeaponTypes.AutoCannon)
        {
            weaponParticleSystem.Stop();
        }

	    if( m_Reloading == true )
	    {
            warningSystem.EndReload();
	    }

        if (weaponObject != null)
	    {
		    weaponObject.SetActiveRecursively( false );
	    }

        ammoTypes.SetActiveRecursively(false);

        if (crosshair != null)
	    {
            crosshair.gameObject.SetActiveRecursively(false);
	    }

	    if( aimGuide != null )
	    {
		    // Setting the vertex count to zero clears the drawn guide line before it is hidden.
		    aimGuide.SetVertexCount(0);
		    if( aimTarget != null )
		    {
                aimTarget.SetActiveRecursively( false );
		    }

            bAimGuideActive = false;
		    aimGuide.gameObject.SetActiveRecursively( false );
	    }
    }



    public void OnDisable()
    {
        // If a wind-up or loop sound is playing, the special channel is stopped so it does not
        // keep sounding from a disabled weapon. The state becomes -1 rather than 0.
        if (windUpState != 0)
        {
            audioManagerScript.StopSpecial();
            windUpState = -1;
        }

        if( aimGuide != null )
        {
            aimGuide.SetVertexCount(0);
            if (aimTarget != null)
            {
                aimTarget.SetActiveRecursively(false);
            }

            bAimGuideActive = false;
            aimGuide.gameObject.SetActiveRecursively(false);
        }
    }


    //calculating the angle need to fire at to get to target.
    //based on the function here
    //http://en.wikipedia.org/wiki/Trajectory_of_a_projectile
    //the strategy is to plug the values of the y0, x0, and v0
    //into the quadratic formula and solve for the tan(alpha) via theta
    float calcTheta( Vector3 origin, Vector3 target, float vps )
    {
        // remove the x component because we are firing from top down so
        // find the flat distance along the z axis between the shot and the end target
        Vector3 targetVector = target - origin;
        // The target offset is reduced to a 2D problem: z becomes the horizontal distance and y
        // keeps the height. For example, an offset of (3, -1, 4) becomes (0, -1, 5).
        targetVector.z = Mathf.Sqrt(targetVector.x * targetVector.x + targetVector.z * targetVector.z);
        targetVector.x = 0.0f;

        // change the gravity acceleration to above y using the physics engine value. 
        float gravity = -1.0f *  m_gravity;

        //inner part of the quadratic formula.
        float term = Mathf.Pow( vps, 4 ) - gravity * ( gravity * targetVector.z * targetVector.z + 2 * targetVector.y * vps * vps);
        
        // term is the discriminant v^4 - g(g z^2 + 2 y v^2). Below zero, no launch angle reaches
        // the target at this speed, so 180 is returned as a no-solution value that
        // UpdateTrajectoryGuide replaces with 45 degrees.
        if(term < 0)
        {
            return 180.0f;
        }

        term = Mathf.Sqrt( term );

        {
            //part of the quadratic formula
            float pp = vps*vps + term;
            float mm = vps*vps - term;
            float bb =  gravity*targetVector.z;
            
            // bb is zero when the horizontal distance is zero, that is, when the target is
            // straight above or below the origin. Returning the no-solution value avoids dividing
            // by zero.
            if( bb == 0.0f )
            {
                return 180.0f;
            }

            //final ratio of the two sides of the triangle
            float ratio =  ( pp/bb );      
            // Mathf.Atan returns radians, and the factor converts the result to degrees.
            float angle = 57.29578f *Mathf.Atan ( ratio   );     

            
            //find the equation for the 2nd value of alpha
            //part of the quadratic formula
            ratio =  ( mm/bb );  
            float angle2 = 57.29578f *Mathf.Atan ( ratio );

            // The two roots give a low arc and a high arc, and the steeper one is returned. With
            // vps 10, gravity 9.8, distance 5 and height 0: term = 10000 - 2401 = 7599, its root
            // is 87.17, atan(187.17/49) is about 75.3 degrees and atan(12.83/49) about 14.7, so
            // 75.3 is returned.
            if( angle > angle2 ) 
            {
                return angle;
            }
            else
            {
                return angle2;
            }
        }
    }

    /// <summary>
    /// Rebuilds the mortar guide each frame. It finds where the weapon points, computes the
    /// elevation needed to reach that point and samples the arc into aimGuide and aimLinePositions.
    /// It leaves the launch vector in currAimGuideVec and the flight time in timeOfFlight for the
    /// firing code.
    /// </summary>
    void UpdateTrajectoryGuide( float strength )
    {
        if (aimGuide == null)
        {
            return;
        }

        // find where we should lob the tank shell
        Vector3 targetAimPosition;
        Vector3 targetAimNormal;

        // The launch speed used here is the distance travelled in one physics step, not per
        // second, and the arc's time variable counts in the same steps.
        float timeStep = muzzleVelocity * Time.fixedDeltaTime;

        Vector3 forw = this.transform.forward;
        forw.Normalize();

        Ray weaponRay = new Ray(this.transform.position, forw);
        RaycastHit hit;
 
        if( Physics.Raycast(weaponRay, out hit, 1000.0f, allLayersExceptIgnoredOnes))
        {
            targetAimPosition = hit.point;
            targetAimNormal = hit.normal;
        }
        else
        {
            // assume it hits ground at crosshair distance.
            float dist = timeStep * timeStep * Mathf.Sin( 90.0f * Mathf.Deg2Rad ) / (-1.0f * m_gravity );

            // If the raycast hits nothing within 1000 units, the target is placed at the
            // flat-ground range v^2 sin(2θ)/g of a 45 degree shot, where sin(90°) is 1.
            targetAimPosition = this.transform.position + forw * dist;
            targetAimNormal = Vector3.up;
        }

        if( aimTarget != null )
        {
            aimTarget.transform.rotation = Quaternion.identity;
            aimTarget.transform.position = targetAimPosition + hit.normal * 0.1f;   // z fight.
        }

        // Set up the vertex count (helpful to set it up at the start of the line instead of when it renders.
        aimGuide.SetVertexCount(m_steps + 1);

        Vector3 lastPos;

        Vector3 projectileOrigin;
        Vector3 worldSpaceOriginOffset;

        // The origin offset is rotated into world space by the origin object's rotation, or by
        // this weapon's rotation when no origin object is set.
        if( this.projectileOrigin != null )
        {
            worldSpaceOriginOffset = ( this.projectileOrigin.transform.rotation * this.originOffset );
            projectileOrigin = this.projectileOrigin.transform.position + worldSpaceOriginOffset;
        }
        else
        {
            worldSpaceOriginOffset = ( this.transform.rotation * this.originOffset );
            projectileOrigin = this.transform.position + worldSpaceOriginOffset;
        }

        aimGuide.SetPosition(0, projectileOrigin);
        aimLinePositions[0] = projectileOrigin;

        Vector3 shotDirection = new Vector3(0.0f, 0.0f, 1.0f);
        Vector3 originPos = projectileOrigin;
        Vector3 targetPos = targetAimPosition;
        float theta = calcTheta(originPos, targetPos, timeStep);
        // When calcTheta finds no solution, a 45 degree launch is drawn instead.
        if (theta == 180.0f)
        {
            theta = 45.0f;
        }
        float elevationAngle = theta;

        if (this.projectileOrigin != null)
        {
            shotDirection = this.projectileOrigin.transform.forward;
        }
        else
        {
            shotDirection = this.transform.forward;
        }

        // The forward direction is flattened onto the ground plane and then tilted up by the
        // elevation. In Unity a positive angle about the right axis pitches forward downward, so
        // the angle is negated.
        shotDirection.y = 0;
        shotDirection.Normalize();

        Quaternion newRot = Quaternion.AngleAxis(-elevationAngle, this.transform.right);
        shotDirection = newRot * shotDirection;

        Vector3 tempMortarSpeed = shotDirection * timeStep;


        Vector3 DirectionOfFall = (targetPos - originPos);
        DirectionOfFall.y = 0.0f;
        float distToFall = DirectionOfFall.magnitude;
        Vector3 newShotDir = tempMortarSpeed;
        newShotDir.y = 0;
        float mDist = newShotDir.magnitude;

        // Flight time is horizontal distance divided by horizontal speed. A target 20 units away
        // with a horizontal step component of 0.5 gives 40.
        timeOfFlight = distToFall / mDist;


        // for gizmo
        shotDirection = tempMortarSpeed;   // set dir, so that we can see gizmo lines of direction

        // The arc is split into m_steps equal time steps.
        float increment = timeOfFlight / m_steps;

        float t = 0.0f;

        Vector3 gravity = new Vector3(0.0f, m_gravity, 0.0f);
        lastPos = originPos;
        for (int i = 1; i <= m_steps; i++)
        {
                    t += increment;
                    // Each step uses the ballistic position p = origin + v t + ½ g t², so the last
                    // point lands at the target's horizontal distance.
                    Vector3 tPos  = originPos + tempMortarSpeed  * t    + ( gravity * 0.5f * t * t );

                    lastPos = tPos;
                    aimGuide.SetPosition(i, tPos);
                    aimLinePositions[i] = tPos;
            }

        // Kept for fireProjectile, which divides it by fixedDeltaTime to get the launch velocity.
        // A vector 0.4 long per step at fixedDeltaTime 0.02 becomes 20 units per second.
        currAimGuideVec = tempMortarSpeed;
    }


    /// <summary>
    /// Returns the muzzle point in world space: the origin object's position plus originOffset
    /// rotated by that object's rotation. It reads projectileOrigin without checking it, and each
    /// caller tests it first.
    /// </summary>
    Vector3 CalcProjectileOrigin()
    {
        Vector3 projectileOrigin;
        Vector3 worldSpaceOriginOffset = (this.projectileOrigin.transform.rotation * this.originOffset);
        projectileOrigin = this.projectileOrigin.transform.position + worldSpaceOriginOffset;

        return projectileOrigin;
    }



    /// <summary>
    /// Places the railgun's pooled projectile at the muzzle and draws its two trails from the
    /// muzzle to hitLocation. trailFX[0] is a straight line and trailFX[1] is a spiral winding
    /// around it. Nothing is drawn unless the projectile has a Projectile component with exactly
    /// two line renderers.
    /// </summary>
    void DoRailgunEffect( Vector3 hitLocation, GameObject currProjectile )
    {
	    if( this.projectileOrigin != null && projectilePool != null )
	    {
		    Vector3 projectileOrigin = CalcProjectileOrigin();

		    if( currProjectile == null )
		    {
			    Debug.LogError("Ran out of projectiles (" + projectilePool.name.ToString() + ") for weapon " + weaponName);
		    }
		    else
		    {
			    currProjectile.transform.position = projectileOrigin;
                currProjectile.transform.rotation = this.projectileOrigin.transform.rotation;

                scriptProjectile = currProjectile.GetComponent<Projectile>();
                if (scriptProjectile == null)
                {
                    Debug.LogError("Railgun has no projectile with a projectile script on it. It needs this to render the trails");
                }
                else
                {
                    scriptProjectile.Init(audioManagerScript, sTK, owner);
                    if (scriptProjectile.trailFX.Length != 2)
                    {
                        Debug.LogError("Railgun needs 2 line renderers to render its trail. It does not have these");
                    }
                    else
                    {
                        LineRenderer renderer = scriptProjectile.trailFX[0];
                        renderer.SetVertexCount(2);
                        renderer.SetPosition(0, projectileOrigin);
                        renderer.SetPosition(1, hitLocation);
			
                        LineRenderer rendererSpiral = scriptProjectile.trailFX[1];


                        Vector3 dir = hitLocation - projectileOrigin;
                        float hitDistance = dir.magnitude;
                        // The vertex count is whole turns times vertices per turn, plus one for
                        // the end point. At 0.5 turns per metre over 30 metres with 4 vertices per
                        // turn, that is 15 * 4 + 1 = 61 vertices, each 0.5 metres further along
                        // and 90 degrees further round.
                        int segments = (int)(numberOfLoopsPerMetre * hitDistance) * numberOfSegmentsPerLoop + 1;

                        rendererSpiral.SetVertexCount(segments);

                        float anglePerSegment = 0.0f; // start facing us

                        Vector3 offset;
                        Vector3 pos;

                        float distPerSegment = hitDistance / (segments - 1);

                        dir.Normalize();

                        for (int segmentIter = 0; segmentIter < segments; segmentIter++)
                        {
                            offset.x = spiralRadius * (1.0f - ((float)segmentIter / (float)(segments - 1)));     // spiral lines get thinner as they go
                            offset.y = offset.z = 0.0f;
                            // Each offset is built in a local frame where z runs along the beam
                            // and spun about that axis. LookRotation then turns it so local z
                            // follows the real beam direction.
                            Quaternion spin = Quaternion.AngleAxis(anglePerSegment, Vector3.forward);
                            offset.z = distPerSegment * segmentIter;
                            Quaternion dirQuat = Quaternion.LookRotation(dir);

                            offset = spin * offset;
                            offset = dirQuat * offset;
                            pos = projectileOrigin + offset;
                            rendererSpiral.SetPosition(segmentIter, pos);

                            anglePerSegment += (360.0f / (float)numberOfSegmentsPerLoop);
                        }
                    }
                }
		    }
	    }
    }


    /// <summary>
    /// Sets up the projectile the same way as DoRailgunEffect, but both trail renderers become
    /// straight two-point lines from the muzzle to hitLocation.
    /// </summary>
    void FireDeathRay( Vector3 hitLocation, GameObject currProjectile )
    {
        if (this.projectileOrigin != null && projectilePool != null)
        {
		    Vector3 projectileOrigin = CalcProjectileOrigin();

		    if( currProjectile == null )
		    {
                Debug.LogError("Ran out of projectiles (" + projectilePool.name.ToString() + ") for weapon " + weaponName);
		    }
		    else
		    {
			    currProjectile.transform.position = projectileOrigin;
			    currProjectile.transform.rotation = this.projectileOrigin.transform.rotation;

                scriptProjectile = currProjectile.GetComponent<Projectile>();
                if( scriptProjectile == null )
                {
				    Debug.LogError("Railgun has no projectile with a projectile script on it. It needs this to render the trails");
			    }
			    else
			    {
                    scriptProjectile.Init(audioManagerScript, sTK, owner);

				    if( scriptProjectile.trailFX.Length != 2 )
				    {
					    Debug.LogError("Railgun needs 2 line renderers to render its trail. It does not have these");
				    }
				    else
				    {
					    LineRenderer renderer = scriptProjectile.trailFX[ 0 ];
					    renderer.SetVertexCount( 2 );
					    renderer.SetPosition( 0, projectileOrigin );
					    renderer.SetPosition( 1, hitLocation );
			
					    LineRenderer rendererSpiral = scriptProjectile.trailFX[ 1 ];

					    rendererSpiral.SetVertexCount( 2 );
					    rendererSpiral.SetPosition( 0, projectileOrigin );
					    rendererSpiral.SetPosition( 1, hitLocation );
				    }
			    }
		    }
	    }
    }


    /// <summary>
    /// Railgun shots pierce: RaycastAll returns every collider along the beam up to weaponRange.
    /// Each hit gets an impact effect, plus damage or a push where its components allow. The trail
    /// ends at the first returned hit's point, or at full range when nothing is hit.
    /// </summary>
    void fireRailgun( GameObject currProjectile )
    {
	    Vector3 forw = this.transform.forward;
	    Ray weaponRay = new Ray( this.transform.position, forw );
	    RaycastHit[] rayHitAll = Physics.RaycastAll(weaponRay, weaponRange ,allLayersExceptIgnoredOnes);

        Vector3 targetAimPosition;
        Vector3 targetAimNormal;
        bool bHit = false;

        if( rayHitAll.Length > 0 )
        {
            targetAimPosition = rayHitAll[ 0 ].point;
            targetAimNormal = rayHitAll[ 0 ].normal;
            bHit = true;
        }
        else
        {
            targetAimPosition = this.transform.position + forw * weaponRange;
            targetAimNormal = Vector3.up;
            bHit = false;
        }

	    scrParticleEffectManager hitFX = null;
        scrHitFX hitFXscript = null;

	    // for each item in front of us
	    if( bHit == true )
	    {
		    // The impact effect for each hit is chosen in order: the hit body's own scrHitFX
		    // effect, then the current ammo's effect, then defaultParticleEffectImpact.
		    foreach( RaycastHit rayHit in rayHitAll )
		    {
			    hitFX = null;
			    hitFXscript = null;

			    if( rayHit.rigidbody )
			    {
				    hitFXscript = rayHit.rigidbody.gameObject.GetComponentInChildren<scrHitFX>();
				    if( hitFXscript != null )
				    {
					    if( hitFXscript.hitFX != null )
					    {
						    hitFX = hitFXscript.hitFX;
					    }
				    }
			    }

			    if( hitFX == null )
			    {
				    if( m_ammoScript.hitFX != null )
				    {
					    hitFX = m_ammoScript.hitFX;
				    }
			    }

			    if( hitFX == null )
			    {
				    hitFX = defaultParticleEffectImpact;
			    }

			    if( hitFX != null )
			    {
				    scrParticleEffect particleEffectImpactGO = hitFX.GetFreeEffect();

				    particleEffectImpactGO.gameObject.SetActiveRecursively( true );

				    particleEffectImpactGO.transform.position = rayHit.point;
				    particleEffectImpactGO.targetPos = rayHit.point;

				    // Builds a rotation whose up axis is the surface normal. Crossing the normal
				    // with world X gives a forward direction along the surface. When X is within
				    // about 41 degrees of the normal (|dot| > 0.75), world Y is used instead, so a
				    // normal of (1, 0, 0) gives cross((1,0,0),(0,1,0)) = (0,0,1).
				    Vector3 forwardVector;
				    forwardVector.x = 1.0f;
				    forwardVector.y = 0.0f;
				    forwardVector.z = 0.0f;

				    float dotProd = Vector3.Dot( forwardVector, rayHit.normal );

				    if( dotProd > 0.75f || dotProd < - 0.75f )
				    {
					    forwardVector.x = 0.0f;
					    forwardVector.y = 1.0f;
					    forwardVector.z = 0.0f;
				    }

				    Vector3 crossProd = Vector3.Cross( rayHit.normal, forwardVector );
				    particleEffectImpactGO.transform.rotation = Quaternion.LookRotation( crossProd, rayHit.normal );;

				    particleEffectImpactGO.TriggerEffect( rayHit.collider.gameObject );
			    }

			    if( rayHit.collider.gameObject != null )
			    {
				    // Damage needs an scrHitFX that allows it, and such targets are pushed only
				    // when they are not immovable. A hit with a rigidbody but no damageable
				    // scrHitFX still receives an impulse along the beam.
				    if( hitFXscript != null && hitFXscript.canTakeDamage == true )
				    {
                        hitFXscript.TakeHit(owner, RaycastDamagePerHit, type);
					    if( rayHit.rigidbody != null && hitFXscript.isImmovable == false )
					    {
						    Vector3 forceOfDisplacement = forw;
						    forceOfDisplacement *= raycastImpactForce;
					        rayHit.rigidbody.AddForceAtPosition( forceOfDisplacement, rayHit.point, ForceMode.Impulse);
					    }
				    }
				    else
				    {
					    if( rayHit.rigidbody != null )
					    {
						    Vector3 forceOfDisplacement = forw;
						    forceOfDisplacement *= raycastImpactForce;
					        rayHit.rigidbody.AddForceAtPosition( forceOfDisplacement, rayHit.point, ForceMode.Impulse);
					    }
				    }
			    }
		    }
	    }

        DoRailgunEffect( targetAimPosition, currProjectile );
    }

    /// <summary>
    /// Fires a single-hit ray. The auto cannon fires in a random direction inside its spread cone;
    /// other types aim at the charge-up target when one is set, or straight ahead otherwise.
    /// Damage, push and impact effect follow the same rules as fireRailgun, and then railgun or
    /// death ray trails are drawn to the hit point or the range point.
    /// </summary>
    void fireRay(GameObject currProjectile)
    {
        Vector3 forw;

        if (type != WeaponTypes.AutoCannon)
        {
            if (currentTarget != null)
            {
                forw = currentTarget.transform.position - this.transform.position;
            }
            else
            {
                forw = this.transform.forward;
            }
        }
        else
        {
            // The spread rotation already includes this transform's rotation, so it is applied to
            // the world forward axis.
            Quaternion spread = getBulletSpread(this.transform);
            forw = spread * Vector3.forward;
        }


        Ray weaponRay = new Ray( this.transform.position, forw );
        RaycastHit hit;
 
        Vector3 targetAimPosition;
        Vector3 targetAimNormal;
        bool bHit = false;

        if( Physics.Raycast(weaponRay, out hit, weaponRange,allLayersExceptIgnoredOnes))
        {
            targetAimPosition = hit.point;
            targetAimNormal = hit.normal;
            bHit = true;
        }
        else
        {
            targetAimPosition = this.transform.position + forw * weaponRange;
            targetAimNormal = Vector3.up;
            bHit = false;
        }

	    scrParticleEffectManager hitFX = null;
        scrHitFX hitFXscript = null;

        if( bHit == true )
        {
	        if( hit.rigidbody )
	        {
		        hitFXscript = hit.rigidbody.gameObject.GetComponentInChildren<scrHitFX>();
		        if( hitFXscript != null )
		        {
			        if( hitFXscript.hitFX != null )
			        {
				        hitFX = hitFXscript.hitFX;
			        }
		        }
	        }

	        if( hitFX == null )
	        {
		        if( m_ammoScript.hitFX != null )
		        {
			        hitFX = m_ammoScript.hitFX;
		        }
	        }

	        if( hitFX == null )
	        {
		        hitFX = defaultParticleEffectImpact;
	        }

            if (hitFX != null)
            {
                scrParticleEffect particleEffectImpactGO = hitFX.GetFreeEffect();

                particleEffectImpactGO.gameObject.SetActiveRecursively(true);

                particleEffectImpactGO.transform.position = hit.point;
                particleEffectImpactGO.targetPos = hit.point;

                Vector3 forwardVector;
                forwardVector.x = 1.0f;
                forwardVector.y = 0.0f;
                forwardVector.z = 0.0f;

                float dotProd = Vector3.Dot(forwardVector, hit.normal);

                if (dotProd > 0.75f || dotProd < -0.75f)
                {
                    forwardVector.x = 0.0f;
                    forwardVector.y = 1.0f;
                    forwardVector.z = 0.0f;
                }

                Vector3 crossProd = Vector3.Cross(hit.normal, forwardVector);

                particleEffectImpactGO.transform.rotation = Quaternion.LookRotation(crossProd, hit.normal);

                particleEffectImpactGO.TriggerEffect(hit.collider.gameObject);
            }
        

            if( hit.collider.gameObject != null )
            {
		        if( hitFXscript != null && hitFXscript.canTakeDamage == true )
		        {
			        hitFXscript.TakeHit(owner, RaycastDamagePerHit, type);
			        if( hit.rigidbody != null && hitFXscript.isImmovable == false )
			        {
				        Vector3 forceOfDisplacement = forw;
				        forceOfDisplacement *= raycastImpactForce;
				        hit.rigidbody.AddForceAtPosition( forceOfDisplacement, hit.point, ForceMode.Impulse);
			        }
		        }
		        else
		        {
			        if( hit.rigidbody != null )
			        {
				        Vector3 forceOfDisplacement = forw;
				        forceOfDisplacement *= raycastImpactForce;
				        hit.rigidbody.AddForceAtPosition( forceOfDisplacement, hit.point, ForceMode.Impulse);
			        }
		        }
            }


        }

	    // Only these two types draw a trail; other raycast weapons just apply the hit.
	    if( type == WeaponTypes.RailGun )
	    {
            DoRailgunEffect(targetAimPosition, currProjectile);
	    }
	    else if( type == WeaponTypes.WalkerDeathRay )
	    {
            FireDeathRay(targetAimPosition, currProjectile);
	    }
    }

    /// <summary>
    /// Stores the target that the next fireRay aims at and starts a pooled muzzle effect that
    /// follows this weapon.
    /// </summary>
    public void InitiateChargeUp( GameObject target )
    {
        currentTarget = target;

        if( deathRayMuzzleEffect != null )
	    {
            currentMuzzleFX = deathRayMuzzleEffect.GetFreeEffect();
            currentMuzzleFX.gameObject.SetActiveRecursively( true );; 
            currentMuzzleFX.target = this.transform;
            currentMuzzleFX.TriggerEffect(this.gameObject);
	    }
    }

    /// <summary>
    /// Pushes a non-kinematic rocket along the origin's forward direction; the two zero-degree
    /// rotations leave Vector3.forward unchanged before the origin rotation is applied. Velocity
    /// and spin are cleared first so a reused pooled body does not keep its earlier motion.
    /// </summary>
    void TossRocket( GameObject currProjectile, GameObject origin )
    {
        Rigidbody projectileGO = currProjectile.rigidbody;

        if( projectileGO != null && projectileGO.isKinematic == false )
        {
            Vector3 shotDirection, shotDirection1;
            Quaternion rotationMatrix = Quaternion.AngleAxis(0.0f, Vector3.right);
            Quaternion rotationMatrix1 = Quaternion.AngleAxis(0.0f, Vector3.up);

            shotDirection = Vector3.forward;
            Quaternion mat = origin.transform.rotation;

            shotDirection = rotationMatrix * shotDirection;
            shotDirection = rotationMatrix1 * shotDirection;

            // transform the shot direction by whatever the tank base is pointing towards
            shotDirection = mat * shotDirection;

            shotDirection1 = shotDirection * muzzleVelocity;

            projectileGO.velocity = Vector3.zero;
            projectileGO.angularVelocity = Vector3.zero;

            // AddForce uses its default force mode, so muzzleVelocity is applied as a force over
            // the next physics step rather than set as a speed.
            projectileGO.AddForce( shotDirection1 );
        }
    }

    /// <summary>
    /// Moves the rocket to startPos with the origin's rotation. Its Projectile is given the point
    /// the weapon faces, or the point at weaponRange if the ray misses. This raycast passes no
    /// layer mask, so Unity's default raycast layers apply.
    /// </summary>
    void LaunchRocket( GameObject currProjectile, Vector3 startPos )
    {
        Vector3 forw = this.transform.forward;
        forw.Normalize();
        Ray weaponRay = new Ray(this.transform.position, forw);
        RaycastHit hit;

        Vector3 targetAimPosition;
        Vector3 targetAimNormal;
        bool bHit = false;

        if (Physics.Raycast(weaponRay, out hit, weaponRange))
        {
            targetAimPosition = hit.point;
            targetAimNormal = hit.normal;
            bHit = true;
        }
        else
        {
            targetAimPosition = this.transform.position + forw * weaponRange;
            targetAimNormal = Vector3.up;
            bHit = false;
        }

        currProjectile.transform.position = startPos;
        currProjectile.transform.rotation = this.projectileOrigin.transform.rotation;

        scriptProjectile = currProjectile.GetComponent<Projectile>();
        if( scriptProjectile != null )
        {
            scriptProjectile.Init(audioManagerScript, sTK, owner);
            scriptProjectile.SetTarget( targetAimPosition );
        }
    }

    /// <summary>
    /// Adds a random cone spread. It tilts by 0 to currSpreadAngle degrees about the right axis,
    /// rolls that tilt by a random 0 to 360 degrees about forward, and applies both on top of the
    /// transform's rotation. With currSpreadAngle 0 the result is exactly the transform's rotation.
    /// </summary>
    Quaternion getBulletSpread(Transform startTransform)
    {
        float angle = UnityEngine.Random.Range(0, currSpreadAngle);
        Quaternion rightBasedRot = Quaternion.AngleAxis(angle, startTransform.right);

        float angle2 = UnityEngine.Random.value * 360.0f;

        Quaternion startDir = Quaternion.AngleAxis(angle2, startTransform.forward);

        return startDir * rightBasedRot * startTransform.rotation;
    }

    /// <summary>
    /// Runs one shot. Crosshair kick, fire sound, muzzle flash and projectile effect play on every
    /// call, but a pooled projectile is taken only when the projectileFireRate counter rolls over.
    /// Rockets go to LaunchRocket and TossRocket, railgun projectiles are left for the ray code to
    /// place, and other types get position, spread, direction, aim guide and launch velocity here.
    /// Raycast weapons then scan for hits, but only on calls that spawned a projectile.
    /// </summary>
    void fireProjectile(Vector3 a_Dir)
    {
	
	    if( m_DynamicCrosshair == true && crosshair != null )
	    {
		    crosshair.Fire(this);
        }

	    if( fireSoundIndex != -1 )
	    {
            audioManagerScript.PlaySFX( fireSoundIndex );
	    }

	    if( muzzleFlash != null )
	    {
		    StartCoroutine( ShowMuzzleFlash() );
	    }

        LineRenderer aimRenderer = null;
        GameObject aimTargetObj = null;

	    scrParticleEffect particleEffectProjectileGO = null;

	    if( particleEffectProjectile != null )
	    {
	        particleEffectProjectileGO = particleEffectProjectile.GetFreeEffect();
	        particleEffectProjectileGO.gameObject.SetActiveRecursively( true );
	    }

        GameObject currProjectile = null;

        bulletsFiredSinceLastProjectile++;
        if (bulletsFiredSinceLastProjectile >= projectileFireRate)
        {
            bulletsFiredSinceLastProjectile = 0;
	        if( projectileOrigin != null && projectilePool != null )
	        {
		        Vector3 projectileOrigin = CalcProjectileOrigin();

		        // A null result means the pool is empty. The shot's effects have already played,
		        // but no projectile or raycast follows.
		        currProjectile = projectilePool.GetFreeGameObject( true );

		        if( currProjectile == null )
		        {
			        Debug.LogError("Ran out of projectiles (" + projectilePool.name.ToString() + ") for weapon " + weaponName);
		        }
		        else
		        {
			        // shake the camera if we need to
			        if( bCamShakeOnFire == true && objectToShake != null )
			        {

                        iTween.ShakePosition(objectToShake, shakeAmount * shakeMultiplier, shakeTime);
                        bShaking = true;
                        shakeStartTime = sTK.f_time;
                    }

		            scriptProjectile = currProjectile.GetComponent<Projectile>();
			        if( scriptProjectile != null )
			        {
				        // Remote-detonation projectiles are kept in the list until DetonateWeapon
				        // explodes them.
				        if( scriptProjectile.bRemoteDet == true )
				        {
					        remoteProjectiles.Add( scriptProjectile );
				        }
			        }

			        if( type == WeaponTypes.RocketLauncher )
			        {
				        LaunchRocket( currProjectile, projectileOrigin );
				
				        TossRocket( currProjectile, this.projectileOrigin );
			        }
			        else if( type != WeaponTypes.RailGun )
			        {
				        currProjectile.transform.position = projectileOrigin;
                        currProjectile.transform.rotation = this.projectileOrigin.transform.rotation;

                        // The spread rotation replaces the plain origin rotation set just above. A
                        // non-zero a_Dir, or the crosshair direction when bProjectileOnTarget is
                        // set, then overrides the forward direction and discards the spread.
                        currProjectile.transform.rotation = getBulletSpread(this.projectileOrigin.transform);


				        if( bProjectileOnTarget == true )
				        {
					        GetCrosshairTargetDir( currProjectile, ref a_Dir );
				        }

				        if (a_Dir != Vector3.zero)
				        {
					        currProjectile.transform.forward = a_Dir;
				        }

                        if (particleEffectProjectileGO != null)
                        {
                            particleEffectProjectileGO.transform.position = projectileOrigin;
                            particleEffectProjectileGO.transform.rotation = currProjectile.transform.rotation;

                            particleEffectProjectileGO.target = currProjectile.transform;
                            particleEffectProjectileGO.TriggerEffect(this.gameObject);

                        }

				        if( scriptProjectile != null )
				        {
                            scriptProjectile.localParticleEffect = particleEffectProjectileGO;
                            scriptProjectile.Init(audioManagerScript, sTK, owner);

					        if( aimGuide != null )
					        {
						        aimRenderer = null;
						        aimTargetObj = null;

                                // Each fired shell gets its own pooled guide line and target
                                // marker, copied from the live guide. The live guide can then keep
                                // moving while the shell's arc stays drawn, and the shell is given
                                // both so it can return them.
                                GameObject freeAimGO = aimGuideMgr.GetFreeGameObject();

						        if( freeAimGO != null )
						        {
                                    aimRenderer = freeAimGO.GetComponent<LineRenderer>();

                                    Color aimStart = aimguideLeftColour;
                                    Color aimEnd = aimguideLeftColour;

                                    aimRenderer.SetColors(aimStart, aimEnd);

                                    aimRenderer.SetVertexCount( m_steps + 1 );

							        for( int iter = 0; iter < m_steps + 1; iter++ )
							        {
								        aimRenderer.SetPosition( iter, aimLinePositions[ iter ] );
							        }

                                    aimTargetObj = aimTargetMgr.GetFreeGameObject();

							        aimTargetObj.transform.position = aimTarget.transform.position;
							        aimTargetObj.transform.rotation = aimTarget.transform.rotation;

							        aimTargetObj.renderer.material.color = aimguideLeftColour;

							        scriptProjectile.SetAimGuide( aimGuideMgr, aimRenderer, aimTargetMgr, aimTargetObj );
						        }
						        else
						        {
							        Debug.LogWarning( "Ran out of mortar aim guides!" );
						        }
					        }

					        Vector3 fireVelocity;

					        // With the guide active, the shell takes the launch vector the guide
					        // computed, scaled from per-step to per-second. Otherwise it flies
					        // along its forward direction at muzzleVelocity.
					        if( bAimGuideActive == true )
					        {
						        fireVelocity = currAimGuideVec * ( 1.0f / Time.fixedDeltaTime );
					        }
					        else
					        {
						        Vector3 prQVelocity = currProjectile.transform.forward;
						        fireVelocity = prQVelocity * muzzleVelocity;
					        }


					        if( scriptProjectile != null )
					        {
						        scriptProjectile.SetForce( fireVelocity );
					        }
				        }
			        }
		        }
	        }
	    }

	    // raycast as well?
	    if( bRaycastFire == true && currProjectile != null )
	    {
		    // This runs only when a projectile was actually taken from the pool, since the railgun
		    // and death ray trails are drawn on it.
		    if( type == WeaponTypes.RailGun )
		    {
		        fireRailgun( currProjectile );
		    }
		    else
		    {
                fireRay(currProjectile);
		    }
	    }
    }




    /// <summary>
    /// Ends automatic fire. It stops the shoot animation and particles, then plays the wind-down
    /// sound if one exists, or silences the special channel if the weapon was winding up or
    /// looping. Finally it restores pitch, spread and fire interval to their base values.
    /// </summary>
    void WindDownWeapon()
    {
        if (weaponObject != null && weaponObject.active == true && shootAnimString != string.Empty)
        {
            weaponObject.GetComponentInChildren<Animation>().Stop();
            weaponParticleSystem.Stop();
        }

        if (windUpState == 1 || windUpState == 2)
        {
            if (fireWindDownSoundIndex != -1)
            {
                audioManagerScript.PlaySpecial(fireWindDownSoundIndex);
            }
            else
            {
                audioManagerScript.StopSpecial();
            }
        }
        // The state is reset even when it was already 0 or -1, which lets a disabled weapon return
        // to idle.
        windUpState = 0;
        audioManagerScript.SetSpecialPitch(1.0f);
        currSpreadAngle = minSpreadAngle;
        currFireRate = fireRate;
    }

    /// <summary>
    /// Explodes every remote-detonation projectile fired so far, then clears the list so each one
    /// detonates only once.
    /// </summary>
    public void DetonateWeapon(UIButton.CONTROL_STATE weaponButtonState)
    {
	    Projectile scriptProjectile;

	    for( int iter = 0; iter < remoteProjectiles.Count; iter++ )
	    {
		    scriptProjectile = remoteProjectiles[ iter ];

		    scriptProjectile.Explode();
	    }

	    remoteProjectiles.Clear();
    }

    /// <summary>
    /// Aims a projectile at whatever the weapon's forward ray hits within range. The direction is
    /// measured from the projectile's own position so the muzzle offset does not make it miss. With
    /// no hit, the weapon's forward direction is kept.
    /// </summary>
    void GetCrosshairTargetDir( GameObject projectileStart, ref Vector3 dir )
    {
	    // direction at total range
	    dir = this.transform.forward;
        dir.Normalize();

	    // the point that the weapon is facing
	    Ray weaponRay = new Ray( this.transform.position, dir );

	    RaycastHit rayHit;

	    if( Physics.Raycast( weaponRay, out rayHit, weaponRange, allLayersExceptIgnoredOnes ) == true )
	    {
		    dir = rayHit.point - projectileStart.transform.position;
		    dir.Normalize();
	    }
    }

    /// <summary>
    /// Main fire entry point, called with the current button state. Semi-automatic weapons fire
    /// when the interval has passed and the button is ACTIVE. Automatic ones run the wind-up state
    /// machine, fire every currFireRate seconds while held, and ramp pitch, spread and interval
    /// during the loop. Each shot takes a round, records stats and starts a timed reload when the
    /// magazine empties and reserve remains; Update finishes the reload.
    /// </summary>
    public void FireWeapon1Individual(UIButton.CONTROL_STATE weaponButtonState, Vector3 a_Dir)
    {
        // Player weapons make their ammo script select this weapon on every call.
        if (m_AlienWeapon == false)
        {
            m_ammoScript.Select(this);
        }

        lastTimeFireWeaponCalled = sTK.f_time;

        if( bAutomaticFire == false )
        {
	        // if it's been long enough after the (last) fire index, reset the fire state
	        if( (sTK.f_time - lastFireTime) > currFireRate )
	        {
		        // Once the interval has passed, the previous state is treated as released, so a
		        // held button fires again every currFireRate seconds.
		        lastControlState = UIButton.CONTROL_STATE.NORMAL;
	        }

	        if( lastControlState == UIButton.CONTROL_STATE.NORMAL || lastControlState == UIButton.CONTROL_STATE.OVER )
	        {
		        if (weaponButtonState == UIButton.CONTROL_STATE.ACTIVE && ( sTK.f_time - lastFireTime ) > currFireRate && roundsLeft > 0)
		        {
			        // tell the weapon to play the fire loop start

			        if( weaponObject != null )
			        {
				        if( shootAnimString != string.Empty )
				        {
					        weaponObject.GetComponentInChildren<Animation>().CrossFade(shootAnimString);
				        }

				        weaponParticleSystem.Play();
			        }

                    // For example, a time of flight of 2.0 and a pre-delay of 0.3 play the sound
                    // 1.7 seconds after the shot.
                    if (timedImpactSoundIndex > -1)
                    {
                        audioManagerScript.PlaySFXDelayed(timedImpactSoundIndex, timeOfFlight - timedImpactSoundPreDelay);
                    }

                    lastFireTime = sTK.f_time;

				    fireProjectile( a_Dir );  

				    roundsLeft--;

				    // do the stats thing
				    if( StatsManager.Instance != null )
				    {
					    StatsManager.Instance.IncreaseNumOfShotsPerWeapon( type );
				    }

				    // An empty magazine starts the timed reload only when reserve is left or the
				    // reserve is unlimited; otherwise the weapon just stays empty.
				    if( roundsLeft <= 0 && m_Reloading == false )
				    {
	                    if( m_TotalAmmoCount > 0 || m_TotalAmmoCount == -1 )
	                    {
		                    reloadStartTime = sTK.f_time;
		                    m_Reloading = true;

		                    {
			                    if( warningSystem != null )
			                    {
				                    warningSystem.StartReload();
			                    }
		                    }

				            if( weaponObject != null && weaponObject.active == true && reloadAnimStringStart != string.Empty )
				            {
					            weaponObject.GetComponentInChildren<Animation>().CrossFade(reloadAnimStringStart);

					            weaponParticleSystem.Stop();
				            }
	                    }
				    }

				    updateWeaponStatus(false);
		        }
	        }
        }
        else
        {
	        if (weaponButtonState == UIButton.CONTROL_STATE.ACTIVE)
	        {
		        if( roundsLeft > 0 )
		        {
			        // The first frame of a press starts the wind-up sound and resets spread and
			        // interval. The shot check below still runs in the same call, so firing begins
			        // at once rather than after the wind-up.
			        if( windUpState == 0 )
			        {
				        windUpState = 1;
				        windUpStartTime = sTK.f_time;

				        if( fireWindUpSoundIndex != -1 )
				        {
					        audioManagerScript.PlaySpecial( fireWindUpSoundIndex );
				        }

                        currSpreadAngle = minSpreadAngle;
                        currFireRate = fireRate;
			        }
			        else if( windUpState == 1 )
			        {
				        // tell the weapon to play the fire loop start

				        if( weaponObject != null && shootAnimString != string.Empty )
				        {
					        weaponObject.GetComponentInChildren<Animation>().CrossFade(shootAnimString);

					        weaponParticleSystem.Play();
				        }

				        if( fireWindUpSoundIndex != -1 )
				        {
					        // With a wind-up sound, the loop starts only after windUpTime seconds;
					        // without one, it starts on the second held frame. loopStartTime is
					        // the zero point for the ramp below.
					        if( ( sTK.f_time - windUpStartTime ) > windUpTime )
					        {
						        windUpState = 2;

						        if( fireLoopSoundIndex != -1 )
						        {
							        audioManagerScript.LoopSpecial(fireLoopSoundIndex);

							        loopStartTime = sTK.f_time;
						        }
					        }
				        }
				        else
				        {
                            currSpreadAngle = minSpreadAngle;
                            currFireRate = fireRate;
					        windUpState = 2;

					        if( fireLoopSoundIndex != -1 )
					        {
						        audioManagerScript.LoopSpecial(fireLoopSoundIndex);   
						        loopStartTime = sTK.f_time;
					        }
				        }
			        }
		        }

		        // While held, the weapon shoots whenever the interval has passed; with the
		        // magazine empty it winds down instead.
		        if( ( sTK.f_time - lastFireTime ) > currFireRate )
		        {
			        if( roundsLeft > 0 )
			        {
				        lastFireTime = sTK.f_time;

				        fireProjectile( a_Dir );  

				        roundsLeft--;

				        // do the stats thing
				        if( StatsManager.Instance != null )
				        {
					        StatsManager.Instance.IncreaseNumOfShotsPerWeapon( type );
				        }

				        if( roundsLeft <= 0 )
				        {
	                        if( m_TotalAmmoCount > 0 || m_TotalAmmoCount == -1 )
	                        {
		                        if( m_Reloading == false )
		                        {
			                        reloadStartTime = sTK.f_time;
			                        m_Reloading = true;

			                        {
				                        warningSystem.StartReload();
			                        }

					                if( weaponObject != null && weaponObject.active == true && reloadAnimStringStart != string.Empty )
					                {
						                weaponObject.GetComponentInChildren<Animation>().CrossFade(reloadAnimStringStart);

						                weaponParticleSystem.Stop();
					                }
		                        }
	                        }
				        }

				        updateWeaponStatus(false);
			        }
			        else
			        {
                        WindDownWeapon();
			        }
		        }

		        if( fireLoopSoundIndex != -1 )
		        {
			        float timeFromLoopStart = sTK.f_time - loopStartTime;
			        // Ramp example: loopPitchIncreaseTime 4 and range 0.5 at 2 seconds in give
			        // loopFrac 0.5, pitch 1.25, and spread and interval halfway to their maximums.
			        // Past a fraction of 1, the values stay where the last update left them. The
			        // ramp runs only for weapons with a loop sound.
			        float loopFrac = timeFromLoopStart / loopPitchIncreaseTime;

			        if( loopFrac < 1.0f )
			        {
				        float pitchChange =  loopPitchIncreaseRange * loopFrac;
				        float pitchDelta = 1.0f + pitchChange;
				        audioManagerScript.SetSpecialPitch(pitchDelta);

				        currSpreadAngle = minSpreadAngle + ( ( maxSpreadAngle - minSpreadAngle ) * loopFrac );

				        currFireRate = fireRate + ( ( maxFireRate - fireRate ) * loopFrac );
			        }
		        }
	        }
	        else if( lastControlState == UIButton.CONTROL_STATE.ACTIVE )
	        {
                // Releasing the button after holding it winds the weapon down at once, without
                // waiting for Update's timeout.
                if (windUpState == 1 || windUpState == 2)
                {
                    WindDownWeapon();
                }
	        }
	
        }
	    // The state is stored on every call so the next call can tell a release from a new press.
	    lastControlState = weaponButtonState;
    }

    /// <summary>
    /// Fires a weapon whose magazine is refilled from the whole reserve at once. When the magazine
    /// is empty, the reserve moves into it and is set to 0 unless it is -1. The press and interval
    /// rules match the semi-automatic path of FireWeapon1Individual.
    /// </summary>
    public void FireRedeemer(UIButton.CONTROL_STATE weaponButtonState, Vector3 a_Dir)
    {
        m_ammoScript.Select(this); // force select ammoTrakcer

        if (roundsLeft == 0)
        {
            roundsLeft = m_TotalAmmoCount;
            if (m_TotalAmmoCount != -1)
            {
                m_TotalAmmoCount = 0;
            }
        }
        lastTimeFireWeaponCalled = sTK.f_time;

        if ((sTK.f_time - lastFireTime) > currFireRate)
        {
            lastControlState = UIButton.CONTROL_STATE.NORMAL;
        }

        if (lastControlState == UIButton.CONTROL_STATE.NORMAL || lastControlState == UIButton.CONTROL_STATE.OVER)
        {
            if (weaponButtonState == UIButton.CONTROL_STATE.ACTIVE && (sTK.f_time - lastFireTime) > currFireRate && roundsLeft > 0)
            {
                lastFireTime = sTK.f_time;

                fireProjectile(a_Dir);

                roundsLeft--;

                // do the stats thing
                if (StatsManager.Instance != null)
                {
                    StatsManager.Instance.IncreaseNumOfShotsPerWeapon(type);
                }

                if (roundsLeft <= 0)
                {
                    if (m_TotalAmmoCount > 0 || m_TotalAmmoCount == -1)
                    {
                        reloadStartTime = sTK.f_time;
                    }
                }

                updateWeaponStatus(false);
            }
        }

        lastControlState = weaponButtonState;
    }


    /// <summary>
    /// Fires the engine blast instead of a projectile, using the same interval and magazine
    /// accounting as the semi-automatic path. If no ThrusterBurn is assigned, it only logs a
    /// message.
    /// </summary>
    public void FireEngineBlast(UIButton.CONTROL_STATE weaponButtonState, Vector3 a_Dir)
    {

        if (engineBlast == null)
        {
            Debug.Log("trying to fire engine blast weapon, & it has no pointer to the engine blast Game object?");
            return;
        }
        lastTimeFireWeaponCalled = sTK.f_time;

        if ((sTK.f_time - lastFireTime) > currFireRate)
        {
            lastControlState = UIButton.CONTROL_STATE.NORMAL;
        }

        if (lastControlState == UIButton.CONTROL_STATE.NORMAL || lastControlState == UIButton.CONTROL_STATE.OVER)
        {
            if (weaponButtonState == UIButton.CONTROL_STATE.ACTIVE && (sTK.f_time - lastFireTime) > currFireRate && roundsLeft > 0)
            {
                lastFireTime = sTK.f_time;

                engineBlast.Fire();

                roundsLeft--;

                // do the stats thing
                if (StatsManager.Instance != null)
                {
                    StatsManager.Instance.IncreaseNumOfShotsPerWeapon(type);
                }

                if (roundsLeft <= 0)
                {
                    if (m_TotalAmmoCount > 0 || m_TotalAmmoCount == -1)
                    {
                        reloadStartTime = sTK.f_time;
                    }
                }

                updateWeaponStatus(false);
            }
        }
    }

    /// <summary>
    /// Routes only EngineBlast and Redeemer; any other type does nothing here.
    /// </summary>
    public void FireSpecialWeapon(UIButton.CONTROL_STATE weaponButtonState, Vector3 a_Dir)
    {
        if (type == WeaponTypes.EngineBlast)
        {
            FireEngineBlast(weaponButtonState, a_Dir);
        }
        else if (type == WeaponTypes.Redeemer)
        {
            FireRedeemer(weaponButtonState, a_Dir);
        }
    }

    //HACK FOR THE STANDARD WEAPON GUI
    public void updateWeaponStatus(bool a_WeaponSelect)
    {
        // With a_WeaponSelect, the HUD text is magazine plus reserve, or blank for an unlimited
        // reserve; otherwise it is the magazine alone. "D3" pads to at least three digits, so 7
        // shows as "007" and 1234 as "1234".
        if (a_WeaponSelect == true)
        {
            if (m_TotalAmmoCount != -1)
            {
                weaponStatus = (m_TotalAmmoCount + roundsLeft).ToString("D3");
            }
            else
            {
                weaponStatus = string.Empty;
            }
        }
        else
        {
            weaponStatus = roundsLeft.ToString("D3");
        }
    }


    public void SetUpgradeLevel(int upgradeType, int upgradeLevel)
    {
        if (upgradeType == 1)
        {
            // Only upgrade type 1 is handled. Level 2 sets a 3.5 second ramp and a 0.7 pitch rise,
            // and a level outside the tables only logs a warning.
            if (upgradeLevel >= 0
                && upgradeLevel < autoCannonLoopPitchIncreaseTimes.Length
                && upgradeLevel <= autoCannonLoopPitchIncreaseRange.Length)
            {
                loopPitchIncreaseTime = autoCannonLoopPitchIncreaseTimes[upgradeLevel];
                loopPitchIncreaseRange = autoCannonLoopPitchIncreaseRange[upgradeLevel];
            }
            else
            {
                Debug.LogWarning("setting an upgrade value out of range");
            }
        }
    }
    IEnumerator ShowMuzzleFlash()
    {
        // Each flash adds a random roll of -360 to 359 degrees to the flash's local rotation (the
        // integer Range excludes its upper bound). The flash is shown for 0.05 seconds and then
        // hidden.
        muzzleFlash.transform.localRotation *= Quaternion.Euler(0, 0, UnityEngine.Random.Range(-360, 360));
        muzzleFlash.gameObject.active = true;
        yield return new WaitForSeconds(0.05f);
        muzzleFlash.gameObject.active = false;
    }
    // Use this for initialization
    void Start()
    {
        // Falls back to the shared scrAudioMute instance when none is assigned in the inspector.
        if (audioManagerScript == null)
        {
            if (scrAudioMute.m_AudioMute == null)
            {
                Debug.LogError("Weapon: " + weaponName +
                " cannot find a scrAudioMute component. It needs one");
            }
            else
            {
                audioManagerScript = scrAudioMute.m_AudioMute;
            }
        }

        currFireRate = fireRate;

        // Gravity is set here rather than read from the physics settings, so the guide uses -9.8.
        m_gravity = -9.8f;

        // Every timer in this class reads sTK.f_time, so fire calls and Update depend on it being
        // found here.
        sTK = scrTimeKeeper.Instance;
        if( sTK == null )
        {
            Debug.LogError("Weapon: " + weaponName +
                " cannot find a GameObject in the scene with a scrTimeKeeper component in its heirarchy. It needs one");
        }

        // if there is a reserve load some ammo
        if (m_TotalAmmoCount > 0 || m_TotalAmmoCount == -1 )
        {
            // Loads the first magazine from the reserve. With a magazine of 10: a reserve of 25
            // leaves 10 loaded and 15 in reserve, a reserve of 6 loads all 6 and leaves 0, an
            // unlimited reserve loads 10 and stays -1, and a reserve of 0 loads nothing.
            if (m_TotalAmmoCount > magazineSize)
            {
                {
                    roundsLeft = magazineSize;
                    m_TotalAmmoCount -= magazineSize;
                }
            }
            else if (m_TotalAmmoCount == -1)
            {
                roundsLeft = magazineSize;
            }
            else
            {
                roundsLeft = m_TotalAmmoCount;
                m_TotalAmmoCount = 0;
            }
        }



        ammoScript ammoT = null;
        // ammoTypes must carry an ammoScript, because the ray impact code and player fire calls
        // read it.
        ammoT = ammoTypes.GetComponent<ammoScript>();
        m_ammoScript = ammoT;

        if (muzzleFlash != null)
        {
            muzzleFlash.gameObject.active = false;
        }


	    remoteProjectiles = new List< Projectile >(0);


	    // Sized to match the guide's m_steps + 1 points, which UpdateTrajectoryGuide writes and
	    // fireProjectile copies.
	    aimLinePositions = new Vector3[m_steps + 1];

        updateWeaponStatus(false);

        bShaking = false;
        shakeStartTime = 0.0f;

        // Captures the rest position that Update restores once a firing shake ends.
        if( objectToShake != null )
        {
            camOriginalLocalPos = objectToShake.transform.localPosition;
        }
        else
        {
            camOriginalLocalPos = Vector3.zero;
        }

    }


    public void Reload()
    {
	    // Manual reload, allowed only when the magazine is not full and no reload is running. The
	    // loaded rounds go back to the reserve, the magazine empties, and Update refills it after
	    // timeToReload. With 4 loaded and 20 in reserve, the reserve becomes 24, and ReloadWeapon
	    // later loads 10, leaving 14.
	    if( RoundsLeft != magazineSize && m_Reloading == false )
	    {
            // put in the player ammo
            {
                if (m_TotalAmmoCount != -1)
                {
                    m_TotalAmmoCount += roundsLeft;
                }
                roundsLeft = 0;
	            reloadStartTime = sTK.f_time;
	            m_Reloading = true;
                warningSystem.StartReload();
            }
	    }
    }

    public void ReloadQuick()
    {
        // Tops up at once, with no timer or animation. With a magazine of 10, 3 loaded and 20 in
        // reserve, 7 are moved in so 10 are loaded and 13 remain. With 3 loaded and 4 in reserve,
        // all 4 move in for 7 loaded.
        if (m_TotalAmmoCount == -1)
        {
            roundsLeft = magazineSize;
        }
        else
        {
            if (roundsLeft + m_TotalAmmoCount <= magazineSize)
            {
                roundsLeft += m_TotalAmmoCount;
                m_TotalAmmoCount = 0;
            }
            else
            {
                m_TotalAmmoCount -= (magazineSize - roundsLeft);
                roundsLeft = magazineSize;
            }
        }
        updateWeaponStatus(false);
    }

    /// <summary>
    /// Works like Reload but skips the full-magazine and already-reloading checks, and plays the
    /// reload start animation.
    /// </summary>
    public void ReloadSlow()
    {
        // put in the player ammo
        {
            if (m_TotalAmmoCount != -1)
            {
                m_TotalAmmoCount += roundsLeft;
            }

            roundsLeft = 0;
            reloadStartTime = sTK.f_time;
            m_Reloading = true;
            warningSystem.StartReload();
        }
        if (weaponObject != null && weaponObject.active == true && reloadAnimStringStart != string.Empty)
        {
            weaponObject.GetComponentInChildren<Animation>().CrossFade(reloadAnimStringStart);
            weaponParticleSystem.Stop();
        }
    }

    bool HaveRoundsLeft()
    {
	    // Only an exact zero counts as empty.
	    if( roundsLeft == 0 )
	    {
		    return false;
	    }

	    return true;
    }

    public bool StillHaveAmmo()
    {
	    // Returns false only when the magazine and reserve add up to zero and the reserve is not
	    // unlimited.
	    if( roundsLeft + m_TotalAmmoCount == 0 && m_TotalAmmoCount != -1)
	    {
		    return false;
	    }

	    return true;
    }

//---------UPDATE METHOD-------//
    void Update()
    {
	
	    // This is measured every frame, including frames with no fire call, which is how automatic
	    // wind-down detects that the trigger was released.
	    timeSinceLastFireWeaponCalled = sTK.f_time - lastTimeFireWeaponCalled;

	    if( m_AlienWeapon == false )
	    {
		    // A reload completes once the magazine is empty, timeToReload seconds have passed
		    // since reloadStartTime, and a reload is flagged; alien weapons are skipped here.
		    // reloadStartTime is cleared afterwards so the same reload does not complete twice.
		    if( HaveRoundsLeft() == false
            && (sTK.f_time - reloadStartTime) > timeToReload
		    && reloadStartTime != 0.0f && m_Reloading == true )
		    {
                ReloadWeapon(0);

                reloadStartTime = 0.0f;
                m_Reloading = false;
			    if( isSelected == true )
			    {
				    warningSystem.EndReload();
			    }
		    }
	    }

	    // Automatic weapons wind down once no fire call has arrived for timeSinceFireTillWindDown
	    // seconds.
	    if( bAutomaticFire == true )
	    {
		    if( timeSinceLastFireWeaponCalled > timeSinceFireTillWindDown )
		    {
                WindDownWeapon();
		    }
	    }

	    if( bAimGuideActive == true )
	    {
		    UpdateTrajectoryGuide( 1.0f );
	    }

	    // When the shake time has passed, the tween is stopped and the shaken object returns to
	    // its captured local position.
	    if( bShaking == true )
	    {
		    if( ( sTK.f_time - shakeStartTime ) > shakeTime )
		    {
			    bShaking = false;
                iTween.Stop(objectToShake);

                objectToShake.transform.localPosition = camOriginalLocalPos;
		    }
	    }
    }

    /// <summary>
    /// Finishes a reload. It plays the reload end animation and clamps a negative magazine to 0. It
    /// then loads a full magazine from an unlimited reserve, the whole reserve when it holds no
    /// more than one magazine, or otherwise one magazine's worth taken from the reserve.
    /// </summary>
    void ReloadWeapon(int a_Index)
    {
        if (weaponObject != null && weaponObject.active == true && reloadAnimStringEnd != string.Empty)
        {
            weaponObject.GetComponentInChildren<Animation>().CrossFade(reloadAnimStringEnd);

            weaponParticleSystem.Stop();
        }
        if (roundsLeft < 0)
        {
            roundsLeft = 0;
        }
        if (m_TotalAmmoCount == -1)
        {
            roundsLeft = magazineSize;
        }
        else if (m_TotalAmmoCount <= magazineSize)
        {
            roundsLeft = m_TotalAmmoCount;
            m_TotalAmmoCount = 0;
        }
        else
        {
            roundsLeft = magazineSize;
            m_TotalAmmoCount -= magazineSize;
        }


        updateWeaponStatus(false);
    }
}
