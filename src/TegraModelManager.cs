/*
 * Swaps between two sets of character models, high-res and low-res, while the game runs. Each
 * ModelSwitcher finds the TegraModelManager in Awake and registers with it in OnEnable, where it
 * stays active only if its m_IsHighRes matches the manager's current mode. Pressing M toggles the
 * mode: the manager enables the newly chosen set, disables the other set, calls the quality
 * selector and swaps which of its two buttons is shown. Buttons are shown or hidden by moving
 * their local z position, not by deactivating them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelSwitcher : MonoBehaviour
{
	public bool m_IsHighRes;

	public Transform m_WeaponTransform;
	public FollowTransformC m_FollowTransform;

	public TegraModelManager m_Manager;
	public SteeringAgentComponent m_SteeringAgentComponent;
	public string m_RunAnimationString = "run1";
	public Animation m_Animation;
	
	public void Awake()
	{
		// Awake runs before OnEnable on the same object, so the manager is found before OnEnable
		// uses it.
		m_Manager = (TegraModelManager)FindObjectOfType(typeof(TegraModelManager));
		m_Animation = GetComponentInChildren<Animation>();
		m_SteeringAgentComponent = transform.parent.gameObject.GetComponent<SteeringAgentComponent>();
	}
	
	public void OnEnable()
	{
		m_Manager.RegisterModelSwitcher(this);
		// Example: a low-res model (m_IsHighRes false) enabled while the manager shows high-res
		// gets false here and deactivates itself.
		if (!m_Manager.ShouldBeEnabled(this))
		{
			DisableModel();	
		} 
		else
		{
			StartRunning();
		}
	}
	
	
	
	public void EnableModel()
	{
		// Models under an inactive parent stay off, so a mode switch does not reactivate a unit
		// whose parent object has been deactivated.
		if (transform.parent.gameObject.active == true)
		{
			gameObject.SetActiveRecursively(true);
			StartRunning();
		}
	}
	
	private void StartRunning()
	{
		m_Animation.Play(m_RunAnimationString);
		// Hands this model's Animation to the steering agent so that movement animations play on
		// the model that was just enabled.
		m_SteeringAgentComponent.Anim = m_Animation;
		// Weapon following is redirected only when both references are set.
		if (m_WeaponTransform != null && m_FollowTransform != null)
		{
			m_FollowTransform.m_TargetTransform = m_WeaponTransform;
		}
	}
	
	public void DisableModel()
	{
		gameObject.SetActiveRecursively(false);
	}
}

public class TegraModelManager : MonoBehaviour
{
	

	public List<ModelSwitcher> m_LowResModels;
	public List<ModelSwitcher> m_HighResModels;
	public bool m_ShowingHighRes = true;

	public scrQualitySelector m_QualitySelector;

	public UIButton m_EnableTHDButton,
                    m_DisableTHDButton;
	
	/// <summary>
	/// The Contains checks keep each model listed once, even though OnEnable registers it every
	/// time it is re-enabled.
	/// </summary>
	public void RegisterModelSwitcher(ModelSwitcher modelSwitcher)
	{
		if (modelSwitcher.m_IsHighRes)
		{	
			if (!m_HighResModels.Contains(modelSwitcher))
			{
				m_HighResModels.Add(modelSwitcher);
			}
		}
		else
		{
			if (!m_LowResModels.Contains(modelSwitcher))
			{
				m_LowResModels.Add(modelSwitcher);
			}
		}
	}
	
	public bool ShouldBeEnabled(ModelSwitcher modelSwitcher)
	{
		// A model should be on exactly when its resolution flag equals the current mode.
		return (modelSwitcher.m_IsHighRes == m_ShowingHighRes);
	}
	
	private void Awake()
	{
		// Matches the default of m_ShowingHighRes being true, so only the disable button starts
		// out shown.
		ShowButton(m_DisableTHDButton);
		HideButton(m_EnableTHDButton);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.M))
		{
			ToggleShowingHighRes();
        }
	}
	
	private void HideButton(UIButton button)
	{
		if (button != null)
		{
			Vector3 pos = button.transform.localPosition;
			// Hide and Show differ only in the z value written; x and y are kept.
			pos.z = 0.15f;
			button.transform.localPosition = pos;
		}
	}
	
	private void ShowButton(UIButton button)
	{
		if (button != null)
		{
			Vector3 pos = button.transform.localPosition;
			pos.z = -0.04999924f;
			button.transform.localPosition = pos;
		}
	}

	private void ToggleShowingHighRes()
	{
		if (m_ShowingHighRes)
		{
			ShowLowRes();
		}
		else
		{
			ShowHighRes();
		}
	}

	private void ShowLowRes()
	{
		HideButton(m_DisableTHDButton);

		// The guard means a repeated call leaves the models untouched but still refreshes the
		// buttons. New models are enabled before the old ones are disabled.
		if (m_ShowingHighRes)
		{
			Debug.Log("Showing low res models...");
			m_ShowingHighRes = false;
			foreach (ModelSwitcher model in m_LowResModels)
			{
				model.EnableModel();
			}
			
			foreach (ModelSwitcher model in m_HighResModels)
			{
				model.DisableModel();
			}
			
			m_QualitySelector.DoLowQuality();
		}
		ShowButton(m_EnableTHDButton);
	}
	
	private void ShowHighRes()
	{
		HideButton(m_EnableTHDButton);

		if (!m_ShowingHighRes)
		{
			Debug.Log ("Showing high res models...");
			m_ShowingHighRes = true;
			
			foreach (ModelSwitcher model in m_HighResModels)
			{
				model.EnableModel();
			}

			foreach (ModelSwitcher model in m_LowResModels)
			{
				model.DisableModel();
			}
			
			m_QualitySelector.DoHighQuality();
		}
		ShowButton(m_DisableTHDButton);
	}
}
