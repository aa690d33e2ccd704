/*
 * Plays an effect built from one-shot emitters, timed emitters, ground splatters, prop objects and
 * sound cues, each set to start a given number of seconds after a trigger. TriggerEffect seeds
 * ticker with a nonzero time, and Update then advances it each frame and fires each entry whose
 * delay has passed. A fired entry is marked by negating its delay, or its length, so the sign of
 * each array value holds the schedule state. When a frame finds nothing pending, ticker returns to
 * zero and every value is negated back for the next trigger; Init also makes them positive and
 * restores the transform.
 */
using UnityEngine;
using System.Collections;

public class scrParticleEffect : MonoBehaviour
{
    /// <summary>
    /// Each emitter here is matched by index with emittersOneShotDelay, whose length sets how many
    /// entries are processed.
    /// </summary>
    public ParticleEmitter[] emittersOneShot;
    /// <summary>
    /// Seconds after the trigger at which the emitter at the same index emits once; the value turns
    /// negative once it has fired.
    /// </summary>
    public float[] emittersOneShotDelay;
    /// <summary>
    /// Emitters switched on at emittersTimedDelay and off again emittersTimedLength seconds later,
    /// matched by index.
    /// </summary>
    public ParticleEmitter[] emittersTimed;
    public float[] emittersTimedDelay;
    /// <summary>
    /// Run time measured from the start delay: with delay 0.5 and length 2, the emitter starts once
    /// ticker passes 0.5 and stops once it passes 2.5.
    /// </summary>
    public float[] emittersTimedLength;
    /// <summary>
    /// Splatters matched by index with groundSplattersDelay; they are processed only when the
    /// trigger recorded a calling object.
    /// </summary>
    public scrGroundSplatter[] groundSplatters;
    public float[] groundSplattersDelay;
    /// <summary>
    /// When true at an index, a copy of the splatter is instantiated and left in place; when false,
    /// the splatter object itself is reused.
    /// </summary>
    public bool[] groundSplattersPersist;

    /// <summary>
    /// Objects switched on at propObjectsDelay and off again propObjectsLength seconds after that,
    /// matched by index.
    /// </summary>
    public GameObject[] propObjects;
    public float[] propObjectsDelay;
    public float[] propObjectsLength;

    public scrAudioMute sfx;
    /// <summary>
    /// Sound index passed to sfx.PlaySFX for the cue at the same index of sfxDelay.
    /// </summary>
    public int[] sfxIndex;
    public float[] sfxDelay;

    public bool activateOnEnable = false;
    public bool cameraShake = false;
    /// <summary>
    /// When true, the effect is not moved to the target or to the target position.
    /// </summary>
    public bool useWorldPosition = false;

    /// <summary>
    /// Layers of the calling object that allow splatters to be placed; a calling object on any
    /// other layer only resets its splatters.
    /// </summary>
    public LayerMask splatLayers;
    /// <summary>
    /// When true, a splatter is placed at this object's position and rotation instead of at a
    /// downward raycast hit.
    /// </summary>
    public bool bGroundSplatterUseOrientation = false;

    //not set in the editor - used for determining what the ground splatter will collide with
    //when spawning the splatter from this parent (progress grenade, for example)
    protected GameObject callingObject;

    /// <summary>
    /// Set once Awake or Init has captured the starting transform, so that Init afterwards restores
    /// it rather than recapturing it.
    /// </summary>
    protected bool initialised = false;
    protected Transform _target = null;
    protected Vector3 _targetPos = Vector3.zero;
    protected scrTimeKeeper sTK;
 
    /// <summary>
    /// Seconds elapsed since the trigger; zero means idle, and Update does nothing until
    /// TriggerEffect makes it positive.
    /// </summary>
    protected float ticker = 0;
    protected int progress = 0;

    /// <summary>
    /// Local position captured at start, added to the target or target position when the effect is
    /// placed.
    /// </summary>
    protected Vector3 offset;
    protected Vector3 startScale;
    protected Vector3 startEuler;

    /// <summary>
    /// Follow a transform; setting it clears any fixed target position, so only one of the two is
    /// in use.
    /// </summary>
    public Transform target
    {
        set
        {
            _target = value;
            _targetPos = Vector3.zero;
        }
    }

    /// <summary>
    /// Place at a fixed position; setting it clears the followed transform.
    /// </summary>
    public Vector3 targetPos
    {
        set
        {
            _targetPos = value;
            _target = null;
        }
    }

    /// <summary>
    /// Calls TriggerEffect with go after delay seconds, through a coroutine on this component.
    /// </summary>
    public void TriggerEffectDelayed(GameObject go, float delay)
    {
        StartCoroutine(_TriggerEffectDelayed(go, delay));
    }

    IEnumerator _TriggerEffectDelayed(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        TriggerEffect(go);
    }

    /// <summary>
    /// Starts the schedule if idle and records go as the calling object. If the effect is already
    /// running, ticker keeps its value, so the timeline does not restart; only the calling object
    /// and, without a target, the position are updated.
    /// </summary>
    public void TriggerEffect(GameObject go)
    {
        if (sTK == null)
        {
            //time be weird
            sTK = scrTimeKeeper.Instance;
        }
        if (ticker == 0)
        {
            // Seeding with one frame's time makes ticker positive, which is what Update checks
            // before it runs the schedule.
            ticker = sTK.f_deltaTime;
            if (ticker == 0)
            {
                //there must be an epsilon.
                ticker = 0.0001f;
            }
        }
        // Without a transform to follow, the effect is placed once here; Update moves it only
        // while a target transform is set.
        if ((useWorldPosition == false) && (_target == null))
        {
            //insta-position
            transform.position = _targetPos + offset;
        }
        callingObject = go;

        if (cameraShake == true)
        {
        }


    }

    /// <summary>
    /// Captures the local position, rotation and scale as the baseline that Init restores.
    /// </summary>
    void Awake()
    {
        sTK = scrTimeKeeper.Instance;
        
        //remember start position
        offset = transform.localPosition;
        startEuler = transform.localEulerAngles;
        startScale = transform.localScale;
        initialised = true;
    }

    /// <summary>
    /// With activateOnEnable set, enabling the object starts the effect with itself as the calling
    /// object.
    /// </summary>
    void OnEnable()
    {
        if (activateOnEnable == true)
        {
            TriggerEffect(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
		int 	i;
		bool 	tickerActive;
		
        // Space triggers the effect for testing in the editor alone; in play it is a fire key.
        if (Application.isEditor && Input.GetKeyUp(KeyCode.Space))
        {
            TriggerEffect(this.gameObject);
        }
        // Runs only while an effect is in progress; the sections below share tickerActive, which
        // any checked entry that is still pending or still running clears.
        if (ticker > 0)
        {

            // Follows the target every frame, using its collider's bounds center when it has one,
            // and copies the target's world rotation.
            if ((_target != null) && ((useWorldPosition == false)))
            {
                if (_target.collider != null)
                {
                    transform.position = _target.collider.bounds.center + offset;
                }
                else
                {
                    transform.position = _target.position + offset;
                }
                transform.eulerAngles = _target.eulerAngles;
            }
            tickerActive = true;
            // For example, with delays {0.2, 1.0}, on the first frame past 0.2 the first emitter
            // fires and its delay becomes -0.2; the second stays pending and keeps tickerActive
            // false until ticker passes 1.0.
            for (i = 0; i < emittersOneShotDelay.Length; i++)
            {
                if (emittersOneShotDelay[i] >= 0)
                {
                    if (ticker > emittersOneShotDelay[i])
                    {
                        // The negative value marks the entry as fired while keeping its magnitude
                        // for the reset at the end.
                        emittersOneShotDelay[i] = -emittersOneShotDelay[i];
                        
                        emittersOneShot[i].gameObject.SetActiveRecursively(true);
                        emittersOneShot[i].Emit();
                    }
                    tickerActive = false;
                }
            }
            // Without an sfx component, no sound cue is checked or fired.
            if (sfx != null)
            {
                for (i = 0; i < sfxDelay.Length; i++)
                {
                    if (sfxDelay[i] >= 0)
                    {
                        if (ticker > sfxDelay[i])
                        {
                            sfxDelay[i] = -sfxDelay[i];
                            sfx.PlaySFX(sfxIndex[i]);
                        }
                        tickerActive = false;
                    }
                }
            }
            for (i = 0; i < emittersTimedDelay.Length; i++)
            {
                if (emittersTimedDelay[i] >= 0)
                {
                    if (ticker > emittersTimedDelay[i])
                    {
                        emittersTimedDelay[i] *= -1;

                        emittersTimed[i].gameObject.SetActiveRecursively(true);
                        emittersTimed[i].emit = true;
                    }
                    tickerActive = false;
                }
                else if (emittersTimedLength[i] >= 0)
                {
                    if (ticker > (-emittersTimedDelay[i] + emittersTimedLength[i]))
                    {
                        emittersTimedLength[i] *= -1;
                        emittersTimed[i].emit = false;
                    }
                    tickerActive = false;
                }
            }
            // Ground splatters need a calling object; with none, this whole section is skipped for
            // the run.
            if (callingObject != null)
            {
                for (i = 0; i < groundSplattersDelay.Length; i++)
                {
                    if (groundSplattersDelay[i] >= 0)
                    {
                        if (ticker > groundSplattersDelay[i])
                        {
                            // A calling object whose layer bit is not set in splatLayers gets no
                            // splatter: the splatter is only reset and the entry is marked done.
                            if ((callingObject == null) || ((splatLayers.value & (1 << callingObject.layer)) == 0))
                            {
                                groundSplatters[i].Init();
                                groundSplattersDelay[i] = -groundSplattersDelay[i];
                            }
                            else
                            {
                                if (bGroundSplatterUseOrientation == true)
                                {
                                    groundSplattersDelay[i] *= -1;

                                    // A persistent splatter is a new instance parented to the
                                    // calling object and marked destroyOnDeath, and the source
                                    // splatter is reset for reuse.
                                    if ((groundSplattersPersist[i] == true))
                                    {
                                        scrGroundSplatter ss = Instantiate(groundSplatters[i]) as scrGroundSplatter;
                                        if (callingObject != null)
                                        {
                                            ss.transform.parent = callingObject.transform;
                                        }
                                        ss.transform.position = transform.position;
                                        ss.transform.rotation = this.transform.rotation;
                                        ss.destroyOnDeath = true;
                                        ss.DoSplatter();
                                        groundSplatters[i].Init();
                                    }
                                    else
                                    {
                                        groundSplatters[i].gameObject.active = true;
                                        groundSplatters[i].Init();
                                        groundSplatters[i].DoSplatter();
                                    }
                                }
                                else
                                {
                                    // Casts down from two units above the effect, up to five
                                    // units, against a fixed layer mask, so the splatter lands on
                                    // the surface below.
                                    RaycastHit hit = new RaycastHit();
                                    if (Physics.Raycast(transform.position + new Vector3(0, 2, 0), -Vector3.up, out hit, 5, 133120))
                                    {
                                        groundSplattersDelay[i] *= -1;

                                        if ((groundSplattersPersist[i] == true))
                                        {
                                            scrGroundSplatter ss = Instantiate(groundSplatters[i]) as scrGroundSplatter;
                                            // Parenting the copy to the hit object keeps it on
                                            // that surface if the surface moves.
                                            ss.transform.parent = hit.transform;
                                            ss.transform.position = hit.point;
                                            ss.destroyOnDeath = true;
                                            ss.DoSplatter();
                                            groundSplatters[i].Init();
                                        }
                                        else
                                        {
                                            // A non-persistent splatter is the shared object
                                            // itself, moved to the hit point, so the next trigger
                                            // moves it again.
                                            groundSplatters[i].gameObject.active = true;
                                            groundSplatters[i].transform.position = hit.point;
                                            groundSplatters[i].DoSplatter();
                                        }
                                    }
                                    else
                                    {
                                        //missed..
                                        groundSplattersDelay[i] *= -1;
                                        // With no surface within range, the entry still counts as
                                        // done, so the effect can finish.
                                        groundSplatters[i].Init();
                                    }
                                }
                                tickerActive = false;
                            }
                        }
                        tickerActive = false;
                    }
                }
            }

            // Works like the timed emitters: each prop is activated at its delay and deactivated
            // once ticker passes the absolute delay plus its length.
            for (i = 0; i < propObjectsDelay.Length; i++)
            {
                if (propObjectsDelay[i] >= 0)
                {
                    if (ticker > propObjectsDelay[i])
                    {
                        propObjectsDelay[i] *= -1;

                        propObjects[i].gameObject.SetActiveRecursively(true);
                    }
                    tickerActive = false;
                }
                else if (propObjectsLength[i] >= 0)
                {
                    if (ticker > (-propObjectsDelay[i] + propObjectsLength[i]))
                    {
                        propObjectsLength[i] *= -1;
                        propObjects[i].gameObject.SetActiveRecursively(false);
                    }
                    tickerActive = false;
                }
            }
            // Time is added after the checks, so each frame compares against the time reached at
            // the end of the previous frame.
            ticker += sTK.f_deltaTime;
            // Every entry is done, so the effect ends: ticker returns to idle and each stored
            // value is negated, turning the fired negatives back into their configured delays and
            // lengths for the next trigger.
            if (tickerActive == true)
            {
                ticker = 0;
                for (i = 0; i < emittersOneShotDelay.Length; i++)
                {
                    emittersOneShotDelay[i] = -emittersOneShotDelay[i];
                }
                for (i = 0; i < emittersTimedDelay.Length; i++)
                {
                    emittersTimedDelay[i] = -emittersTimedDelay[i];
                }
                for (i = 0; i < emittersTimedLength.Length; i++)
                {
                    emittersTimedLength[i] = -emittersTimedLength[i];
                }
                for (i = 0; i < groundSplattersDelay.Length; i++)
                {
                    groundSplattersDelay[i] = -groundSplattersDelay[i];
                }
                for (i = 0; i < propObjectsDelay.Length; i++)
                {
                    propObjectsDelay[i] = -propObjectsDelay[i];
                }
                for (i = 0; i < propObjectsLength.Length; i++)
                {
                    propObjectsLength[i] = -propObjectsLength[i];
                }
                for (i = 0; i < sfxDelay.Length; i++)
                {
                    sfxDelay[i] = -sfxDelay[i];
                }
            }
        }
    }

    /// <summary>
    /// Resets the effect to its baseline: clears both targets, restores or first captures the
    /// transform, sets ticker to idle and makes every delay and length positive again. Entries
    /// found negative, that is already fired, also have their visible parts undone: timed emitters
    /// stop, splatters are reset and props are deactivated. DeactivateAll and GetFreeEffect in the
    /// manager call this before parking or handing out an effect.
    /// </summary>
    public void Init()
    {
		int i;
        _target = null;
        _targetPos = Vector3.zero;

        // After Awake, this restores the captured baseline and undoes any movement made while
        // following a target.
        if (initialised == true)
        {
            transform.localScale = startScale;
            transform.localPosition = offset;
            transform.localEulerAngles = startEuler;
        }
        else
        {
            //can't be sure static initialisation order that components will be set to, so assume they
            //are initialised to zero.
            startScale = transform.localScale;
            offset = transform.localPosition;
            startEuler = transform.localEulerAngles;
        }
        initialised = true;

        ticker = 0;
        for (i = 0; i < emittersOneShotDelay.Length; i++)
        {
            if (emittersOneShotDelay[i] < 0)
            {
                emittersOneShotDelay[i] = -emittersOneShotDelay[i];
            }
        }
        for (i = 0; i < emittersTimedDelay.Length; i++)
        {
            if (emittersTimedDelay[i] < 0)
            {
                emittersTimedDelay[i] = -emittersTimedDelay[i];
                emittersTimed[i].emit = false;
            }
        }
        for (i = 0; i < emittersTimedLength.Length; i++)
        {
            if (emittersTimedLength[i] < 0)
            {
                emittersTimedLength[i] = -emittersTimedLength[i];
            }
        }
        for (i = 0; i < groundSplattersDelay.Length; i++)
        {
            if (groundSplattersDelay[i] < 0)
            {
                groundSplattersDelay[i] = -groundSplattersDelay[i];
                groundSplatters[i].Init();
            }
        }
        for (i = 0; i < propObjectsDelay.Length; i++)
        {
            if (propObjectsDelay[i] < 0)
            {
                propObjectsDelay[i] = -propObjectsDelay[i];
                propObjects[i].gameObject.SetActiveRecursively(false);
            }
        }
        for (i = 0; i < propObjectsLength.Length; i++)
        {
            if (propObjectsLength[i] < 0)
            {
                propObjectsLength[i] = -propObjectsLength[i];
            }
        }
        for (i = 0; i < sfxDelay.Length; i++)
        {
            if (sfxDelay[i] < 0)
            {
                sfxDelay[i] = -sfxDelay[i];
            }
        }
    }
}
