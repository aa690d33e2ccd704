/*
 * Picks a Unity quality level at startup from the platform index that
 * Util.GetAndroidTegraPlatformIndex returns, and on lower tiers swaps heavier mobile shaders on
 * shared materials for cheaper ones and cuts particle emission to a quarter.
 * PopulateAllListsInEditor gathers the renderer and emitter lists ahead of time from the
 * search-node hierarchies, and every shader and particle pass walks only those lists. DoSettings
 * runs once, from OnEnable or from Start depending on doOnEnable. DoLowQuality and DoHighQuality
 * switch tiers at runtime: the first low pass records which materials it downgraded, so the high
 * pass can restore exactly those.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class scrQualitySelector : MonoBehaviour
{

	/// <summary>
	/// Quality level index handed to QualitySettings.currentLevel by the matching platform branch
	/// in DoSettings or by the runtime quality switches.
	/// </summary>
	public QualityLevel AndroidT4 = QualityLevel.Fantastic;
	public QualityLevel iPhone3GS;
	public QualityLevel iPhone4;
	public QualityLevel iPhone4S;
	public QualityLevel iPad1;
	public QualityLevel iPad2;
	public QualityLevel iPad3;
	public QualityLevel AndroidT3;
	public QualityLevel AndroidT2;
	public QualityLevel Android;
	public QualityLevel Desktop;

	/// <summary>
	/// Switches that gate the terrain swap, the bump-specular swap and the particle reduction in
	/// every quality pass.
	/// </summary>
	public bool removeTerrainMask;
	public bool removeBumpSpecColour;
	public bool reduceParticleCounts;

	/// <summary>
	/// Hierarchy roots scanned, inactive children included, by PopulateAllListsInEditor to fill the
	/// two lists below.
	/// </summary>
	public GameObject[] searchNodesShaders;
	public GameObject[] searchNodesParticles;

	/// <summary>
	/// The shader and particle passes read only these lists, never the hierarchies, so they must be
	/// filled before any pass runs.
	/// </summary>
	public List<Renderer> allShaderRenderers;
	public List<ParticleEmitter> allParticleEmitters;

	/// <summary>
	/// Awake combines the nodes into static batches under combineRoot only when a root and at least
	/// one node are set.
	/// </summary>
	public GameObject combineRoot;
	public GameObject[] combineNodes;

	/// <summary>
	/// When true, DoSettings runs every time the component is enabled; when false, it runs once
	/// from Start.
	/// </summary>
	public bool doOnEnable;

	public bool m_HasPopulatedAndroidLists = false;
	/// <summary>
	/// Set after the first DoLowQuality pass, so later low passes stop appending the same materials
	/// to the restore lists.
	/// </summary>
	public bool m_HasPopuplatedAndroidMaterials = false;
	
	/// <summary>
	/// Materials that DoLowQuality moved from the BRDF or bumped-specular shader to the vertex-lit
	/// one; DoHighQuality reads them to put each back on its own shader.
	/// </summary>
	public List<Material> bscfShadedMaterials = new List<Material>();
	public List<Material> mbsShadedMaterials = new List<Material>();

	/// <summary>
	/// Rebuilds both lists from scratch, skipping null roots and duplicates, so a component reached
	/// through two overlapping roots is added once.
	/// </summary>
	public void PopulateAllListsInEditor()
	{
		allShaderRenderers.Clear();
		foreach (GameObject go in searchNodesShaders)
		{
			if (go != null)
			{
				// Passing true includes inactive children, so objects that are switched on later
				// are still covered.
				Renderer[] rens = go.GetComponentsInChildren<Renderer>(true);
				foreach (Renderer r in rens)
				{
					if (r != null && !allShaderRenderers.Contains(r))
					{
						allShaderRenderers.Add(r);
					}
				}
			}
		}

		allParticleEmitters.Clear();
		foreach (GameObject go in searchNodesParticles)
		{
			if (go != null)
			{
				ParticleEmitter[] rens = go.GetComponentsInChildren<ParticleEmitter>(true);
				foreach (ParticleEmitter r in rens)
				{
					if (r != null && !allParticleEmitters.Contains(r))
					{
						allParticleEmitters.Add(r);
					}
				}
			}
		}

		Debug.Log("Finished populating values in the quality selector!");
	}
	
	// Use this for initialization
	void Awake()
	{
		if (combineRoot != null && combineNodes.Length > 0)
		{
			StaticBatchingUtility.Combine(combineNodes, combineRoot);
		}
	}

	/// <summary>
	/// Downgrades shared materials in place: two-decal terrain becomes one-decal, and BRDF or
	/// bumped-specular materials become vertex-lit. Because sharedMaterial is edited, every
	/// renderer using the same material sees the change.
	/// </summary>
	void RemoveShaders()
	{
		Shader tmShader2 = null;
		Shader tmShader1 = null;

		Shader bscfShader = null;
		Shader mbsShader = null;
		Shader dffShader = null;

		// A shader stays null when its switch is off; the loop below compares it only under that
		// same switch.
		if (removeTerrainMask)
		{
			Debug.Log("QUALITYSETTINGs: removingTerrainMask");

			tmShader2 = Shader.Find("Mobile/Terrain Lightmapped 2 Decals");
			tmShader1 = Shader.Find("Mobile/Terrain Lightmapped 1 Decal");
		}

		if (removeBumpSpecColour)
		{
			Debug.Log("QUALITYSETTINGs: removing bumpspeccolour");

			bscfShader = Shader.Find("Mobile/BRDFLit (Supports Backlight)");
			mbsShader = Shader.Find("Mobile/Bumped Specular (1 Directional Light)");
			dffShader = Shader.Find("Mobile/VertexLit");

			if (bscfShader == null)
			{
				Debug.Log("BSCF was null?");
			}

			if (mbsShader == null)
			{
                Debug.Log("mbs was null");
			}

			if (dffShader == null)
			{
				Debug.Log("dff was null");
			}
		}

		if (removeTerrainMask || removeBumpSpecColour)
		{
			foreach (Renderer renderer in allShaderRenderers)
			{
				if (renderer == null)
					continue;

				// Only the first material slot is checked for the terrain swap, while the bump
				// pass below walks every slot.
				if (removeTerrainMask && renderer.sharedMaterial.shader == tmShader2)
				{
					renderer.sharedMaterial.shader = tmShader1;
				}

				if (removeBumpSpecColour)
				{
					int count = 0;
					foreach (Material mat in renderer.sharedMaterials)
					{
						if (mat != null)
						{
							if (mat.shader == null)
							{
								Debug.Log("shader was null?");
								continue;
							}

							// Both checks run on the same material, but once it has been swapped
							// to vertex-lit neither matches again.
							if (mat.shader == bscfShader)
							{
								Debug.Log("Removed BRDF shader");
								mat.shader = dffShader;
							}

							if (mbsShader != null && mat.shader == mbsShader)
							{
								Debug.Log("removing MBS shader");
								mat.shader = dffShader;
							}
						}
					}
				}
			}
		}
		Debug.Log("end quality selector");
	}

	/// <summary>
	/// Quarters both emission bounds, so a range of 20 to 40 becomes 5 to 10; each call quarters
	/// the range again.
	/// </summary>
	void ReduceParticles()
	{
		if (reduceParticleCounts)
		{
			Debug.Log("QUALITYSETTINGs: reducing particle counts");

			foreach (ParticleEmitter pe in allParticleEmitters)
			{
				if (pe == null)
					continue;
				
				pe.minEmission *= 0.25f;
				pe.maxEmission *= 0.25f;
			}
		}
	}

	void PopulateAndroidLists()
	{
		if (!m_HasPopulatedAndroidLists)
		{
			m_HasPopulatedAndroidLists = true;
		}
	}

	/// <summary>
	/// Switches to the AndroidT3 level and reverses the low pass. One-decal terrain goes back to
	/// two decals, recorded materials go back to their shader, and emission is multiplied by 4, so
	/// 5 to 10 returns to 20 to 40. The restore lists hold materials only if DoLowQuality has run;
	/// RemoveShaders does not fill them.
	/// </summary>
	public void DoHighQuality()
	{
		PopulateAndroidLists();

		Debug.Log("Starting high quality...");
		DateTime preState = DateTime.Now;

		QualitySettings.currentLevel = AndroidT3;

		Debug.Log("Set to Tegra 3 THD quality level after [" + (DateTime.Now - preState).ToString() + "].");
		
		Shader tmShader2 = Shader.Find("Mobile/Terrain Lightmapped 2 Decals");
		Shader tmShader1 = Shader.Find("Mobile/Terrain Lightmapped 1 Decal");

		Shader bscfShader = Shader.Find("Mobile/BRDFLit (Supports Backlight)");
		Shader mbsShader = Shader.Find("Mobile/Bumped Specular (1 Directional Light)");
		Shader dffShader = Shader.Find("Mobile/VertexLit");	// no backlight
		
		foreach (Renderer renderer in allShaderRenderers)
		{
			// Terrain is matched on the first material slot only, the same slot the low pass
			// swaps.
			if (removeTerrainMask && renderer.sharedMaterial.shader == tmShader1)
				renderer.sharedMaterial.shader = tmShader2;
		}

		if (removeBumpSpecColour)
		{
			foreach (Material material in bscfShadedMaterials)
			{
				// The vertex-lit check leaves alone any recorded material whose shader was changed
				// elsewhere since the low pass.
				if (material.shader == dffShader)
					material.shader = bscfShader;
			}

			foreach (Material material in mbsShadedMaterials)
			{
				if (material.shader == dffShader)
					material.shader = mbsShader;
			}
		}

		if (reduceParticleCounts)
		{
			foreach (ParticleEmitter emitter in allParticleEmitters)
			{
				emitter.minEmission *= 4.0f;
				emitter.maxEmission *= 4.0f;
			}
		}

		Debug.Log("Finished high quality in [" + (DateTime.Now - preState).ToString() + "].");
	}

	/// <summary>
	/// Switches to the Android level and downgrades like RemoveShaders, but also records every
	/// material it downgrades so that DoHighQuality can restore it; emission is quartered on each
	/// call.
	/// </summary>
	public void DoLowQuality()
	{
		PopulateAndroidLists();

		Debug.Log("Starting low quality...");
		
		DateTime preState = DateTime.Now;
		
		QualitySettings.currentLevel = Android;
		
		Debug.Log("Set to Android quality level after [" + (DateTime.Now - preState).ToString() + "].");
		
		Shader tmShader2 = Shader.Find("Mobile/Terrain Lightmapped 2 Decals");
		Shader tmShader1 = Shader.Find("Mobile/Terrain Lightmapped 1 Decal");

		Shader bscfShader = Shader.Find("Mobile/BRDFLit (Supports Backlight)");
		Shader mbsShader = Shader.Find("Mobile/Bumped Specular (1 Directional Light)");
		Shader dffShader = Shader.Find("Mobile/VertexLit");	// no backlight

		foreach (Renderer renderer in allShaderRenderers)
		{
			if (removeTerrainMask && renderer.sharedMaterial.shader == tmShader2)
				renderer.sharedMaterial.shader = tmShader1;

			if (removeBumpSpecColour)
			{
				foreach (Material mat in renderer.sharedMaterials)
				{
					if (mat != null)
					{
						// The else keeps one material from being recorded in both lists.
						if (mat.shader == mbsShader)
						{
							mat.shader = dffShader;
							if (!m_HasPopuplatedAndroidMaterials)
								mbsShadedMaterials.Add(mat);
						}
						else if (mat.shader == bscfShader)
						{
							mat.shader = dffShader;
							if (!m_HasPopuplatedAndroidMaterials)
								bscfShadedMaterials.Add(mat);
						}
					}
				}
			}
		}

		// Set after the loop so the whole first pass is recorded; later passes still swap shaders
		// but add nothing.
		m_HasPopuplatedAndroidMaterials = true;

		if (reduceParticleCounts)
		{
			foreach (ParticleEmitter emitter in allParticleEmitters)
			{
				emitter.minEmission *= 0.25f;
				emitter.maxEmission *= 0.25f;
			}
		}

		Debug.Log("Finished low quality in [" + (DateTime.Now - preState).ToString() + "].");
	}

	void Start()
	{
		// OnEnable runs before Start and has already applied the settings in that case.
		if (!doOnEnable)
			DoSettings();
	}

	void OnEnable()
	{
		if (doOnEnable)
			DoSettings();
	}

	/// <summary>
	/// Index 4 gets AndroidT4 with no downgrades. Index 3 gets AndroidT3, unless
	/// Nv3DVChecker.isEnabled returns true, in which case it is handled like index 2. Index 2 gets
	/// AndroidT2 and any other index gets Android, both with shader and particle reductions.
	/// </summary>
	void DoSettings()
	{
		DateTime preState = DateTime.Now;

		Debug.Log("Start Quality Selector");

		if (Util.GetAndroidTegraPlatformIndex() == 3)
		{
			if (Nv3DVChecker.isEnabled())
			{
				QualitySettings.currentLevel = AndroidT2;
				RemoveShaders();
				ReduceParticles();
			}
			else
			{
				QualitySettings.currentLevel = AndroidT3;
			}
		}
		else if (Util.GetAndroidTegraPlatformIndex() == 4)
		{
			QualitySettings.currentLevel = AndroidT4;
		}
		else if (Util.GetAndroidTegraPlatformIndex() == 2)
		{
			QualitySettings.currentLevel = AndroidT2;
			RemoveShaders();
			ReduceParticles();
		}
		else
		{
			QualitySettings.currentLevel = Android;
			RemoveShaders();
			ReduceParticles();
		}

		DateTime postState = DateTime.Now;
		Debug.Log("End Quality Selector. Took " + (postState - preState).ToString() + ".");
	}
	
	/// <summary>
	/// Points BRDF and bumped-specular materials at the desktop "Bumped Specular" shader, without
	/// checking removeBumpSpecColour.
	/// </summary>
	void DesktopShaders()
	{
		Shader bscfShader = Shader.Find("Mobile/BRDFLit (Supports Backlight)");
		Shader mbsShader = Shader.Find("Mobile/Bumped Specular (1 Directional Light)");
		Shader dskShader = Shader.Find("Bumped Specular");	// no backlight

		foreach (Renderer r in allShaderRenderers)
		{
			foreach (Material mat in r.sharedMaterials)
			{
				if (mat != null)
				{
					if (mat.shader == bscfShader)
					{
						mat.shader = dskShader;
					}

					if (mat.shader == mbsShader)
					{
						mat.shader = dskShader;
					}
				}
			}
		}
	}
}
