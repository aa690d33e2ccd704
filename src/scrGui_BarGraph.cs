/*
 * Shows a value as a progress bar clamped to a range. Optional heading and value labels appear
 * only in detailed mode.
 */
using UnityEngine;

public class scrGui_BarGraph : MonoBehaviour {	
	
	public SpriteText headingLabel;
	public SpriteText valueLabel;	
	
	public string heading;

	public float rangeMax;
	public float rangeMin;
	
	public float initValue;
	
	public Color colour = Color.white;

	protected float _currValue;
	
	public float CurrValue{
		
		get{
			return _currValue;
		}
		
		set{
			
			
			_currValue = value;			
			_currValue = Mathf.Clamp(_currValue,rangeMin, rangeMax);
			
			// The bar is unhidden for any value below the maximum; at the maximum its visibility
			// is left as it was.
			if(_currValue != rangeMax){
				guiBar.Hide(false);
			}
			
			// Maps the clamped value to 0..1: a range of 0 to 200 with value 50 gives 0.25.
			guiBar.Value = (_currValue-rangeMin)/(rangeMax-rangeMin);
		
			if(detailed){
				if(headingLabel != null){
					headingLabel.Text = heading;	
				}
				
				if(valueLabel != null){
					valueLabel.Text = _currValue + "/" + rangeMax;
				}
					
			}			
		}
	}
	
	protected bool detailed;
	
	public bool Detailed{
	
		get{
			return detailed;
		}
		
		set{
			
			detailed = value;
			
			if(headingLabel != null){
				headingLabel.Hide(!detailed);
			}
			
			if(valueLabel != null){
				valueLabel.Hide(!detailed);
			}
			
		}
	
	}
	
	public bool vertical;
	
	public UIProgressBar guiBar;
	
	protected float barWidth;
	
	// Use this for initialization
	void Start () {
	
		CurrValue = initValue;
		
	}
}
