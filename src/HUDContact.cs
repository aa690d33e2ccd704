/*
 * Shows one radar contact as a blip chosen from three parallel sprite arrays: left, centre and
 * right placements, one entry per blip variant. SetSprite picks the variant, SetLeft, SetCentre
 * and SetRight pick the array, and subSpritesCurr records which placement is active for each
 * index. Start fills subSpritesCurr and Update reads it, resizing the blip by range, pulsing its
 * colour and size while flashing, and pushing it deeper in z as range grows. Awake must run first,
 * because it builds the colour table that resetColours indexes with realBlipId and reads the base
 * width from subSprites[0].
 */
using UnityEngine;

// Draws the given blip sprite on the HUD
public class HUDContact : MonoBehaviour
{
	/// <summary>
	/// Length of one pulse cycle, in the same time units as the time keeper's f_time.
	/// </summary>
	private float flashPeriod   = 1;
	private float extraScale    = 1.0f;
	
	public GameObject objectonRadarGO;
	public int blipId;
	public int realBlipId;
	public EZScreenPlacement[] subSprites;

	public EZScreenPlacement[] subSpritesLeft;
	public EZScreenPlacement[] subSpritesRight;
	
	/// <summary>
	/// Distance to the contact, which sets both the blip size and the z depth in Update.
	/// </summary>
	public float range;
	
	/// <summary>
	/// The active placement for each index, or null where that index is hidden; Update returns
	/// early when the entry for blipId is null.
	/// </summary>
	private EZScreenPlacement[]  subSpritesCurr;
	private Color[] hudColours;
	private int             spritePosition;
	private bool            bFlashing;
	private float           currFlashTime;
	private float           flashDelta;
	
	/// <summary>
	/// Width of the first centre sprite, taken in Awake; every size in Update is a multiple of it.
	/// </summary>
	private float           originalScale;
	
	protected scrTimeKeeper sTK ;
	
	private bool bCanPulse;
	
	
    public int GetSpritePosition() {return this.spritePosition;}
	
	/// <summary>
	/// This only acts when pulsing is allowed and the state actually changes. Starting records the
	/// start time of the pulse, and stopping puts back the plain colour. If CanPulse(false) is
	/// called while flashing, bFlashing stays set but Update ignores it.
	/// </summary>
	public void UpdateFlashState(bool bNewFlashing)
	{
        if(this.bCanPulse)
        {
            if(bNewFlashing != this.bFlashing)
            {
                if(bNewFlashing)
                {
                    this.bFlashing = true;
                    this.currFlashTime = sTK.f_time;
                }
                else
                {
                    this.bFlashing = false;
                    // reset the colour
                    resetColours();
                }
            }
		}
	}
	
    /// <summary>
    /// realBlipId keeps the raw value and picks the colour, while blipId is clamped to the last
    /// sprite. For example, with four sprites, 6 gives blipId 3 and the cyan colour. Negative
    /// values leave blipId unchanged. The active sprite objects do not change here; that happens in
    /// Start or when the position changes.
    /// </summary>
    public void SetSprite(int newSprite)
    {
        realBlipId = newSprite;
        if(newSprite >= 0)
        {
            if(newSprite >= subSprites.Length)
            {
                this.blipId = subSprites.Length-1;
            }
            else
            {
                this.blipId = newSprite;
            }
        }
		
		this.resetColours();
    }
	
	
    /// <summary>
    /// Positions are coded 0 for left, 1 for centre and 2 for right. The setters do nothing when
    /// the position is already the one asked for.
    /// </summary>
    public void SetLeft()
    {
        if(spritePosition != 0)
        {
            spritePosition = 0;
            SetSpriteLeft(blipId);
        }
    }
	public void SetCentre()
	{
        if(this.spritePosition != 1)
        {
            this.spritePosition = 1;
            SetSpriteCentre(blipId);
        }
	}
	public void SetRight()
       {
        if(this.spritePosition != 2)
        {
            this.spritePosition = 2;
            SetSpriteRight(blipId);
        }
	}
	/// <summary>
	/// Hides indices 0 to 3 in every array, so each array needs at least four entries.
	/// </summary>
	public void Deactivate()
	{
        for(int i=0; i<4; i++)
        {
            SetSpriteNuthin(i);
        }
	}
	
	
	
	/// <summary>
	/// Any position other than 0 or 1 is treated as right.
	/// </summary>
	public PackedSprite GetPackedSprite()
	{
		switch(spritePosition)
		{
			case 0:
				return subSpritesLeft[blipId].GetComponent<PackedSprite>() as PackedSprite;
			case 1:
				return subSprites[blipId].GetComponent<PackedSprite>() as PackedSprite;
			default:
				return subSpritesRight[blipId].GetComponent<PackedSprite>() as PackedSprite;
		}
	}
	
	public EZScreenPlacement GetEZPlacement()
	{
		// Select the correct positioner	
		switch(spritePosition)
		{
			case 0:
				return subSpritesLeft[blipId].GetComponent<EZScreenPlacement>();
			case 1:
				return subSprites[blipId].GetComponent<EZScreenPlacement>();
			default:
				return subSpritesRight[blipId].GetComponent<EZScreenPlacement>();
		}
	}
	
    /// <summary>
    /// Points every placement in all three arrays at the given camera, and logs any entry that has
    /// no placement instead of stopping.
    /// </summary>
    public void SetGuiCam(Camera newGuiCam)
    {
        EZScreenPlacement currSprite;
        for(int i=0; i < subSpritesLeft.Length; i++)
        {
			currSprite = subSpritesLeft[i].GetComponent<EZScreenPlacement>();
			if(currSprite != null)
			{
				currSprite.renderCamera = newGuiCam;
			}
			else
			{
				Debug.LogError("HUD contact has no EZ screen placement on it!");
			}
        }
        for (int i=0; i < subSprites.Length; i++)
        {
			currSprite = subSprites[i].GetComponent<EZScreenPlacement>();
			if(currSprite != null)
			{
				currSprite.renderCamera = newGuiCam;
			}
			else
			{
				Debug.LogError("HUD contact has no EZ screen placement on it!");
			}
        }
        for (int i=0; i < subSpritesRight.Length; i++)
        {
			currSprite = subSpritesRight[i].GetComponent<EZScreenPlacement>();
			if(currSprite != null)
			{
				currSprite.renderCamera = newGuiCam;
			}
			else
			{
				Debug.LogError("HUD contact has no EZ screen placement on it!");
			}
        }
    }
	
    public void CanPulse(bool bNewCanPulse)
    {
        bCanPulse = bNewCanPulse;
    }
	
    /// <summary>
    /// At one index, shows the left entry and hides the centre and right ones, skipping arrays too
    /// short for the index. subSpritesCurr is only written after Start has created it.
    /// </summary>
    void SetSpriteLeft( int idx )
    {
        if(subSpritesLeft.Length > idx && subSpritesLeft[idx].gameObject != null)
            subSpritesLeft[idx].gameObject.SetActiveRecursively(true);
        if(subSprites.Length > idx && subSprites[idx].gameObject != null)
            subSprites[idx].gameObject.SetActiveRecursively(false);
        if(subSpritesRight.Length > idx && subSpritesRight[idx].gameObject != null)
            subSpritesRight[idx].gameObject.SetActiveRecursively(false);

        if(subSpritesCurr != null && subSpritesCurr.Length > idx)
            subSpritesCurr[idx] = subSpritesLeft[idx];
    }
    void SetSpriteCentre( int idx )
    {
        if(subSpritesLeft.Length > idx && subSpritesLeft[idx].gameObject != null)
            subSpritesLeft[idx].gameObject.SetActiveRecursively(false);
        if(subSprites.Length > idx && subSprites[idx].gameObject != null)
            subSprites[idx].gameObject.SetActiveRecursively(true);
        if(subSpritesRight.Length > idx && subSpritesRight[idx].gameObject != null)
            subSpritesRight[idx].gameObject.SetActiveRecursively(false);

        if(subSpritesCurr != null && subSpritesCurr.Length > idx)
            subSpritesCurr[idx] = subSprites[idx];
    }
    void SetSpriteRight( int idx )
    {
        if(subSpritesLeft.Length > idx && subSpritesLeft[idx].gameObject != null)
            subSpritesLeft[idx].gameObject.SetActiveRecursively(false);
        if(subSprites.Length > idx && subSprites[idx].gameObject != null)
            subSprites[idx].gameObject.SetActiveRecursively(false);
        if(subSpritesRight.Length > idx && subSpritesRight[idx].gameObject != null)
            subSpritesRight[idx].gameObject.SetActiveRecursively(true);

        if(subSpritesCurr != null && subSpritesCurr.Length > idx)
            subSpritesCurr[idx] = subSpritesRight[idx];
    }
    /// <summary>
    /// Clearing the subSpritesCurr entry makes Update skip this blip.
    /// </summary>
    void SetSpriteNuthin( int idx )
    {
		// Needed now because while disabling the sprites when switching off the various game components,  
		// the radar might momentarily access something that's no longer there.
	    if (!rzr_LevelLoadManager.Instance.IsLoadingLevel)
		{
			if(subSpritesLeft.Length > idx && subSpritesLeft[idx].gameObject != null)
				subSpritesLeft[idx].gameObject.SetActiveRecursively(false);
			if(subSprites.Length > idx && subSprites[idx].gameObject != null)
				subSprites[idx].gameObject.SetActiveRecursively(false);
			if(subSpritesRight.Length > idx && subSpritesRight[idx].gameObject != null)
				subSpritesRight[idx].gameObject.SetActiveRecursively(false);
	
			if(subSpritesCurr != null && subSpritesCurr.Length > idx)
				subSpritesCurr[idx] = null;
		}
    }
	
	/// <summary>
	/// Recolours indices 0 to 3 in all three arrays with the colour for realBlipId, which must be
	/// in the range 0 to 6.
	/// </summary>
	void resetColours()
	{
        PackedSprite currSprite;
		// reset colours
		for(int i=0; i<4; i++)
		{
			currSprite = subSprites[i].GetComponent<PackedSprite>() as PackedSprite;
			currSprite.Color = hudColours[realBlipId];
			currSprite = subSpritesLeft[i].GetComponent<PackedSprite>() as PackedSprite;
			currSprite.Color = hudColours[realBlipId];
			currSprite = subSpritesRight[i].GetComponent<PackedSprite>() as PackedSprite;
			currSprite.Color = hudColours[realBlipId];
		}
	}
	
	void Start()
	{
		bFlashing = false;
		resetColours();
        if (subSprites.Length < 1)
        {
            Debug.LogError("Hud overlay starting with no sprites to show");
        }
        // Only the blipId entry is shown, in the current position, and every other index is
        // hidden.
        subSpritesCurr = new EZScreenPlacement[subSprites.Length];
        for (int i = 0; i < subSprites.Length; i++)
        {
            if (this.blipId == i)
            {
                if (this.spritePosition == 0)
                {
                    SetSpriteLeft(i);
                }
                else if (this.spritePosition == 1)
                {
                    SetSpriteCentre(i);
                }
                else
                {
                    SetSpriteRight(i);
                }
            }
            else
            {
                SetSpriteNuthin(i);
            }
        }
	}


	void Awake ()
	{
		bFlashing = false;
		blipId = 0;
		// Defaults to the centre position and the first blip variant.
		spritePosition = 1;
		
		 
		hudColours = new Color[7];
		hudColours[0] = Color.blue      ;
		hudColours[1] = Color.green     ;
		hudColours[2] = Color.red       ;
		hudColours[3] = Color.yellow    ;
		hudColours[4] = Color.magenta   ;
		hudColours[5] = Color.white     ;
		hudColours[6] = Color.cyan      ;
		
		resetColours();
		sTK = scrTimeKeeper.Instance;
		
		if(sTK == null)
		{
			Debug.LogError("Radar cannot find a GameObject in the scene with a scrTimeKeeper component in its heirarchy. It needs one");
		}
	
		
		// Get the size of the sprite
		PackedSprite currSprite = subSprites[0].GetComponent<PackedSprite>() as PackedSprite;
		originalScale = currSprite.width;
	}
	
	
	void Update()
	{
        if (subSpritesCurr[blipId] == null)
        {
            return;
        }

		PackedSprite currSprite = subSpritesCurr[blipId].GetComponent<PackedSprite>() as PackedSprite;
        

        // make sprite smaller the further away something is
        float outRange = Mathf.Clamp(1.0f + (range-35.0f) / -35.0f, 0.5f, 1.5f);
        currSprite.SetSize(originalScale * outRange, originalScale * outRange);
        
        
        if(this.bCanPulse)
        {
            if(bFlashing)
            {
                Color newColour;
                // Each cycle fades from black to the full colour and grows from 1x to 2x of the
                // range-scaled size, then restarts. For example, half a period in gives half the
                // colour and a scale of 1.5 × outRange. This overrides the size set just above.
                float currTime = sTK.f_time - currFlashTime;
                float lerpVal = currTime / flashPeriod;
                if(lerpVal >= 1.0f)
                {
                    currFlashTime = sTK.f_time;
                    lerpVal = 0.0f;
                }

                newColour = Color.Lerp(Color.black, hudColours[realBlipId], lerpVal);
				
				float newScale = originalScale * (1.0f + lerpVal) * outRange;
                currSprite.Color = newColour;
                currSprite.SetSize(newScale, newScale);
		    }
        }

		// put it on a layer depending on the 'range'
		float zLoc = 17 + range;
		zLoc = Mathf.Clamp(zLoc, 17, 100);
		transform.localPosition =  new Vector3(transform.localPosition.x, transform.localPosition.y, zLoc);
	}
}
