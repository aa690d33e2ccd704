/*
 * Routes obstacle footprints to the path grids that care about them. Awake builds four lists, one
 * per footprint type index, and puts each active child ObstacleGridComponent into every list whose
 * tag it has selected. Start then registers the active footprints under searchGridRoot, and
 * destroys static ones that have no renderer. AddFootprint, RemoveFootprint and
 * MarkFootprintAsDirty match the footprint's tag against ObstacleGridComponent.m_FootprintTags to
 * pick a list, then forward the call to every grid in it. The lists are created in Awake, so
 * footprint calls must come after it.
 */
using UnityEngine;

/*******************************************
 * Holds a list of active grids and provides
 * a method for registering footprints.
 * Active footprints are added to all active grids.
 ******************************************/
public class ObstacleGridManager : MonoBehaviour {

	public static ObstacleGridManager m_ObstacleGridManager;

	/// <summary>
	/// Indexed by footprint type (0 to 3), the same index that is used into m_FootprintTags.
	/// </summary>
	private System.Collections.Generic.List<System.Collections.Generic.List<ObstacleGridComponent>> m_GridLists;

	public GameObject searchGridRoot;

	void Awake()
	{
		Debug.Log("Awake ObstacleGridManager");
		m_ObstacleGridManager = this;

		m_GridLists = new System.Collections.Generic.List<System.Collections.Generic.List<ObstacleGridComponent>>();

		for(int i=0; i<4; i++){
			m_GridLists.Add(new System.Collections.Generic.List<ObstacleGridComponent>());
		}

		// Passing false means inactive children are not collected.
		ObstacleGridComponent[] obstacles = gameObject.GetComponentsInChildren<ObstacleGridComponent>(false);
		for(int i=0; i<obstacles.Length; i++){

			for(int j=0; j<4; j++){
				// One grid can join several lists when it has more than one tag selected.
				if(obstacles[i].GetSelectedTag(j)){
					m_GridLists[j].Add(obstacles[i]);
					Debug.Log(obstacles[i].name + " added to list for " + ((ObstacleGridComponent.FootprintTypes)j).ToString("f"));
				}
			}
		}

		Debug.Log("Awake ObstacleGridManager End");
	}

	void Start () {

		Debug.Log("Start ObstacleGridManager");

		//Register static scenery
		FootprintComponent[] foots = searchGridRoot.GetComponentsInChildren<FootprintComponent>(false);

		// The indices are only collected during the loop, and destruction happens after it.
		System.Collections.Generic.List<int> removables = new System.Collections.Generic.List<int>();

		for(int i=0; i<foots.Length; i++){

			if(!foots[i].m_Dynamic){
				// A static footprint with no renderer is never added to any grid and is destroyed
				// below.
				if(foots[i].renderer == null){

					removables.Add(i);

				} else {
					AddFootprint(foots[i]);
				}
			} else {
				AddFootprint(foots[i]);
			}
		}

		// The loop runs backwards, and the null check skips objects that were already destroyed.
		for(int i=removables.Count-1; i>-1; i--){
			if(foots[removables[i]] != null){
				DestroyImmediate(foots[removables[i]].gameObject);
			}
		}

		Debug.Log("Start ObstacleGridManager End");
	}

	public void AddFootprint(FootprintComponent a_Footprint){
		AddFootprint(a_Footprint, false);
	}

	/// <summary>
	/// With rasterize set, each grid rasterizes again right after taking the footprint. This
	/// happens once per grid for every footprint added.
	/// </summary>
	public void AddFootprint(FootprintComponent a_Footprint, bool rasterize)
	{
		//Add the footprint to the right set of grids
		for(int i=0; i<4; i++)
		{
			//Depending on tag, assign it to the other grids
			if(a_Footprint.tag == ObstacleGridComponent.m_FootprintTags[i])
			{
				for(int j=0; j<m_GridLists[i].Count; j++)
				{
					m_GridLists[i][j].AddFootprint(a_Footprint);

					if(rasterize){
						m_GridLists[i][j].Rasterize(true);
					}
				}
				// Only the first matching tag is used. A footprint whose tag matches none of the
				// four is ignored.
				break;
			}
		}
	}

	public void RemoveFootprint(FootprintComponent a_Footprint)
	{
		// A null footprint returns without doing anything here.
		if(a_Footprint != null){

			for(int i=0; i<4; i++){
				if(a_Footprint.tag == ObstacleGridComponent.m_FootprintTags[i]){
					for(int j=0; j<m_GridLists[i].Count; j++){
						m_GridLists[i][j].RemoveFootprint(a_Footprint);
					}
					break;
				}
			}
		}
	}

	public void MarkFootprintAsDirty(FootprintComponent a_Footprint)
	{
		for(int i=0; i<4; i++){
			if(a_Footprint.tag == ObstacleGridComponent.m_FootprintTags[i]){
				for(int j=0; j<m_GridLists[i].Count; j++){
					m_GridLists[i][j].MarkDirtyFootprint(a_Footprint);
				}
				break;
			}
		}
	}
}
