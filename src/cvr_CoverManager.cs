/*
 * Sorts cover points into angular sectors around the dropship on the horizontal plane and answers
 * cover queries. Awake works out the number of sectors from m_SectorSize and a unit direction for
 * each sector. Start puts the active covers under searchCoverRoot into ground or roof lists for
 * their sector. Queries find the sector of a position by its angle from the dropship, then scan
 * that sector and its neighbours on each side, wrapping around. ReturnCoverChain links covers from
 * a target back toward a start and marks them as in use. IsBlocked and GridHasRasterized pass
 * through to the ground or roof path grid.
 */
using UnityEngine;

/*=====================================*
 * Keeps track of cover and distributes
 * and or queries cover.
 *=====================================*/
public class cvr_CoverManager : MonoBehaviour {

	//---------------------------------------------------
	// VARS
	//---------------------------------------------------

	public static cvr_CoverManager m_CoverManager;

	/// <summary>
	/// Degrees per sector: 45 gives 8 sectors.
	/// </summary>
	public int m_SectorSize = 45;

	private System.Collections.Generic.List<cvr_Cover>[] m_CoverSectors;
	/// <summary>
	/// Each entry is the unit direction at the centre of a sector. Its x maps to world x and its y
	/// maps to world z.
	/// </summary>
	private Vector2[] m_SectorMediums;

	//Edit SectorSearchRange for increased or decreased accuracy based on
	//the size of your sectors.
	public int m_SectorSearchRange = 1;

	//Second set of covers for the roofs of buildings
	private System.Collections.Generic.List<cvr_Cover>[] m_CoverSectorsBuildings;

	//Dropship positioning
	public Transform m_DropshipRaycastPos;
	public float m_BuildingCoverHeight;
	public GameObject m_Dropship;

	//Total number of sectors
	private int m_SectorNumber;

	//Pathfinding grids
	public ObstacleGridComponent m_EnemyPathGrid;
	public ObstacleGridComponent m_EnemyPathGridBuildings;

	//---------------------------------------------------
	// FUNCTIONS
	//---------------------------------------------------

	//---------------------------------------------------
	// Construction
	//---------------------------------------------------
	void Awake(){

		m_CoverManager = this;

		// The check only logs. With 50, the integer division below still makes 7 sectors.
		if(360 % m_SectorSize != 0){
			Debug.LogError("CoverManager: Sector Size invalid! It must be a factor of 360, like 45 or 30!");
		}

		m_SectorNumber = 360 / m_SectorSize;
		m_CoverSectors = new System.Collections.Generic.List<cvr_Cover>[m_SectorNumber];
		m_CoverSectorsBuildings = new System.Collections.Generic.List<cvr_Cover>[m_SectorNumber];
		m_SectorMediums = new Vector2[m_SectorNumber];

		for(int i=0; i<m_SectorMediums.Length; i++){

			m_CoverSectors[i] = new System.Collections.Generic.List<cvr_Cover>();
			m_CoverSectorsBuildings[i] = new System.Collections.Generic.List<cvr_Cover>();
			// For example, i=2 with size 45 is 90 degrees, which gives (0,1), pointing along world
			// +z.
			m_SectorMediums[i] = new Vector2(Mathf.Cos(i*m_SectorSize*Mathf.Deg2Rad), Mathf.Sin(i*m_SectorSize*Mathf.Deg2Rad));
		}
	}

	public GameObject searchCoverRoot;

	//---------------------------------------------------
	// Register covers with the manager
	//---------------------------------------------------
	void Start () {

		Debug.Log("Start CoverManager");

		cvr_Cover[] covers = searchCoverRoot.GetComponentsInChildren<cvr_Cover>(false);

		for(int i=0; i<covers.Length; i++){

			for(int j=0; j<m_SectorMediums.Length; j++){

				// Vector2.Angle is unsigned, so a cover matches when it is within half a sector of
				// a centre direction, with height ignored. On an exact boundary, the break keeps
				// the lower index.
				if(Vector2.Angle(m_SectorMediums[j], new Vector2(covers[i].transform.position.x - m_Dropship.transform.position.x,
				                                                 covers[i].transform.position.z - m_Dropship.transform.position.z))
				   <= 0.5f*m_SectorSize){

					// Dynamic covers always go into the ground lists. Static covers at or above
					// m_BuildingCoverHeight go into the roof lists.
					if(covers[i].m_Dynamic){
						m_CoverSectors[j].Add(covers[i]);
						covers[i].m_IsBuildingCover = false;
					} else {

						if(covers[i].transform.position.y >= m_BuildingCoverHeight){
							m_CoverSectorsBuildings[j].Add(covers[i]);
							covers[i].m_IsBuildingCover = true;
						} else {
							m_CoverSectors[j].Add(covers[i]);
							covers[i].m_IsBuildingCover = false;
						}
					}
					break;
				}
			}
		}

		//Visualizes sector mediums for testing/debugging
		Debug.DrawLine(m_Dropship.transform.position + new Vector3(0.0f, 1, 0.0f), m_Dropship.transform.position + new Vector3(0.0f, 1, 0.0f)  + new Vector3(m_SectorMediums[0].x, 0, m_SectorMediums[0].y) * 20.0f, Color.red, 10.0f);
		Debug.Log("Start CoverManager End");
	}

	//Used for spawned enemies
	public void AddCover(cvr_Cover a_Cover, float distance)
	{
		// The cover moves the given distance straight away from the dropship before it is sorted.
		// The direction is normalized in 3D, so the move can include height.
		Vector3 dist = a_Cover.transform.position - m_Dropship.transform.position;
		dist.Normalize();
		a_Cover.transform.Translate(dist * distance, Space.World);

		AddCover(a_Cover);
	}

	//Used for spawning the dropship wings
	public void AddCover(cvr_Cover a_Cover)
	{
		Debug.Log("Adding cover [" + a_Cover.gameObject.name + "].");
		// Covers added here always go into ground lists, and m_IsBuildingCover is left as it was.
		for(int i=0; i<m_SectorMediums.Length; i++){

			if(Vector2.Angle(m_SectorMediums[i], new Vector2(a_Cover.transform.position.x - m_Dropship.transform.position.x,
			                                                 a_Cover.transform.position.z - m_Dropship.transform.position.z ))
			   <= 0.5f*m_SectorSize)
			{
				m_CoverSectors[i].Add(a_Cover);
				return;
			}
		}
	}

	/// <summary>
	/// Ground sectors first, then the roofs; returns false if the cover is not there.
	/// </summary>
	public bool RemoveCover(cvr_Cover a_Cover){

		bool success = false;

		for(int i=0; i<m_CoverSectors.Length; i++){

			success = m_CoverSectors[i].Remove(a_Cover);

			if(success){
				break;
			}
		}

		// The roof lists are searched only if no ground list held the cover.
		for(int i=0; i<m_CoverSectorsBuildings.Length && !success; i++){
			success = m_CoverSectorsBuildings[i].Remove(a_Cover);
		}

		return success;
	}

	//---------------------------------------------------
	// Find the nearest cover relative to a position
	//---------------------------------------------------
	public cvr_Cover GetNearestCover(Vector3 a_Position, int a_SearchRange = -1, bool a_OnRoof = false, int a_RoofIndex = 0)
	{
		//Set search range to maximum if it's exceeding
		if(a_SearchRange == -1){
			// The default of -1 takes m_SectorSearchRange. A range above the sector count becomes
			// half of it: with 8 sectors, 10 becomes 4, which scans sector-4 to sector+4.
			a_SearchRange = m_SectorSearchRange;
		} else if(a_SearchRange > m_SectorNumber) {
			a_SearchRange = m_SectorNumber/2;
		}

		// The angle to a zero vector is undefined, so an exact match with the dropship's position
		// is refused.
		if(a_Position == m_Dropship.transform.position){
			Debug.LogError("Cannot get Dropship's radial position!");
			return null;
		}

		//Get sector
		bool hasSector = false;
		int sector = 0;
		for(int i=0; i<m_SectorMediums.Length; i++){

			if(Vector2.Angle(m_SectorMediums[i],
			                 new Vector2(a_Position.x - m_Dropship.transform.position.x, a_Position.z - m_Dropship.transform.position.z))
			   <= 0.5f*m_SectorSize){
				hasSector = true;

				sector = i;
				break;
			}
		}

		if(!hasSector){
			Debug.LogError("Cannot get radial position!");
			return null;
		}

		//Find nearest cover
		cvr_Cover ret = null;
		float dist = float.PositiveInfinity;

		// Indices wrap around. With 8 sectors, sector 0 and range 1 visits 7, 0 and 1.
		for(int i = sector-a_SearchRange; i < sector+a_SearchRange+1; i++)
		{
			int target = i;

			if(target < 0){
				target += m_SectorNumber;
			}
			target = target % m_SectorNumber;

			System.Collections.Generic.List<cvr_Cover>[] list;
			if(a_OnRoof){
				list = m_CoverSectorsBuildings;
			} else {
				list = m_CoverSectors;
			}

			foreach(cvr_Cover cover in list[target])
			{
				if(cover.gameObject.active){
					float coverDist = (cover.transform.position - a_Position).sqrMagnitude;

					// Squared distances avoid square roots. Using <= means that among equal
					// distances the last cover scanned wins. Covers already in use are skipped.
					if(coverDist <= dist && !cover.m_BeingUsed)
					{
						//If we look for a valid point on the roof we want to also check
						//that the roof index is the same
						if(a_OnRoof){

							// On roofs, a cover only counts if it shares the caller's roof index.
							if(cover.m_RoofIndex == a_RoofIndex){
								ret = cover;
								dist = coverDist;
							}

						} else {
							ret = cover;
							dist = coverDist;
						}
					}
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Searches ground covers only, around the target's sector, using m_SectorSearchRange. A cover
	/// qualifies if it is within a_RangeToTarget of the target, and no farther from the origin or
	/// from the target than origin and target are from each other. Of these, the one nearest the
	/// origin is returned. For example, origin (0,0,0), target (10,0,0) and range 4 accept a cover
	/// at (7,0,0): 9 is at most 16, 49 is at most 100, and 9 is at most 100.
	/// </summary>
	public cvr_Cover GetNearestCoverInRange(Vector3 a_Origin, Vector3 a_TargetPosition, float a_RangeToTarget){

		if(a_TargetPosition == m_Dropship.transform.position){
			Debug.LogError("Cannot get Dropship's radial position!");
			return null;
		}

		//Get sector
		bool hasSector = false;
		int sector = 0;
		for(int i=0; i<m_SectorMediums.Length; i++){
			
			if(Vector2.Angle(m_SectorMediums[i],
			                 new Vector2(a_TargetPosition.x - m_Dropship.transform.position.x, a_TargetPosition.z - m_Dropship.transform.position.z))
			   <= 0.5f*m_SectorSize){
				hasSector = true;

				sector = i;
				break;
			}
		}
		
		if(!hasSector){
			Debug.LogError("Cannot get radial position!");
			return null;
		}
		
		//Find nearest cover
		System.Collections.Generic.List<cvr_Cover> candidates = new System.Collections.Generic.List<cvr_Cover>();
		for(int i = sector-m_SectorSearchRange; i < sector+m_SectorSearchRange+1; i++)
		{
			int target = i;
			
			if(target < 0){
				target += m_SectorNumber;
			}
			target = target % m_SectorNumber;
			
			foreach(cvr_Cover cover in m_CoverSectors[target])
			{
				if(cover.gameObject.active && !cover.m_BeingUsed){

					float targetDist = (cover.transform.position - a_TargetPosition).sqrMagnitude;
					float originDist = (cover.transform.position - a_Origin).sqrMagnitude;
					float finalDist = (a_Origin - a_TargetPosition).sqrMagnitude;

					//Compare distance of our candidate to the target
					//Compare distance of our candidate to our start
					//Compare distance of our candidate to the target with the total distance
					if(	targetDist <= a_RangeToTarget*a_RangeToTarget &&
					   originDist <= finalDist &&
					   	targetDist <= finalDist)
					{
						candidates.Add(cover);
					}
				}
			}
		}
		
		
		cvr_Cover ret = null;
		float dist = float.PositiveInfinity;
		foreach(cvr_Cover cover in candidates){

			float originDist = (cover.transform.position - a_Origin).sqrMagnitude;
			if(originDist <= dist)
			{
				ret = cover;
				dist = originDist;
			}
		}
		
		return ret;
	}

	/// <summary>
	/// The first cover is searched for near the target, within m_EndRangeFromTarget. Each later
	/// cover is searched for within a_MaxDashRange of the previous one, moving back toward the
	/// start. The search stops once the last cover is within dash range of the start. Every cover
	/// taken is marked in use, and the result is null if the first cover fails the checks below.
	/// </summary>
	public cvr_Cover[] ReturnCoverChain(Vector3 a_StartPosition, Vector3 a_TargetPosition, float a_MaxDashRange, float m_EndRangeFromTarget)
	{
		System.Collections.Generic.List<cvr_Cover> returnVal = new System.Collections.Generic.List<cvr_Cover>();

		//First cover point is in end range
		cvr_Cover currentCover = GetNearestCoverInRange(a_StartPosition, a_TargetPosition, m_EndRangeFromTarget);
		cvr_Cover startCover = currentCover;
		
		if(startCover != null){

			// Both vectors are flattened to the horizontal plane and point toward the start.
			Vector3 diFirst = a_StartPosition - startCover.transform.position;
			diFirst = new Vector3(diFirst.x, 0.0f, diFirst.z);
			
			Vector3 diFinal = a_StartPosition - a_TargetPosition;
			diFinal = new Vector3(diFinal.x, 0.0f, diFinal.z);
			
			//Check distance towards cover
			if(diFirst.sqrMagnitude >= diFinal.sqrMagnitude)
			{
				return null;
			}
			
			//Check angle
			if(Vector3.Angle(diFirst, diFinal) > 160.0f){
				return null;
			}
			
			//Second check if the cover is in range
			if((startCover.transform.position - a_TargetPosition).sqrMagnitude >= diFinal.sqrMagnitude)
			{
				return null;
			}
			
			// Marking the cover in use stops later queries, including the ones in this loop, from
			// picking it again. cvr_Cover.OnEnable clears the flag.
			startCover.m_BeingUsed = true;
			returnVal.Add(startCover);
			
			//Subsequently register Covers
			//We want to find the furthest away points and go from there
			float minDistance = (a_StartPosition - startCover.transform.position).sqrMagnitude;
			float upperBound = minDistance;
			// Both sides are squared distances. The loop continues while the latest cover is
			// beyond dash range of the start.
			while(upperBound > a_MaxDashRange*a_MaxDashRange)
			{
				currentCover = GetNearestCoverInRange(a_StartPosition, currentCover.transform.position, a_MaxDashRange);
				
				if(currentCover != null)
				{
					float tempDistance = (a_StartPosition - currentCover.transform.position).sqrMagnitude;
					// A new cover is accepted only if it is no farther from the start than the
					// previous one.
					if(tempDistance > minDistance || tempDistance > upperBound){
						break;
					}
					
					upperBound = tempDistance;
					
					currentCover.m_BeingUsed = true;
					returnVal.Add(currentCover);
					
				} else {
					break;
				}
			}
			
			// After reversing, element 0 is the cover nearest the start, and the last element is
			// the one near the target.
			returnVal.Reverse();
			
			return returnVal.ToArray();
			
		} else {
			return null;
		}
	}

	//---------------------------------------------
	// Check if there's a target cover position
	//---------------------------------------------
	public bool IsBlocked(Vector3 a_Pos, bool a_IsBuildingCover)
	{
		if(a_IsBuildingCover){
			return m_EnemyPathGridBuildings.m_pathGrid.IsBlocked(a_Pos);
		} else {
			return m_EnemyPathGrid.m_pathGrid.IsBlocked(a_Pos);
		}
	}

	//---------------------------------------------
	// Check if the path grid has been initialized
	//---------------------------------------------
	public bool GridHasRasterized(bool a_IsBuildingCover)
	{
		if(a_IsBuildingCover){
			return m_EnemyPathGridBuildings.HasRasterized();
		} else {
			return m_EnemyPathGrid.HasRasterized();
		}
	}
}
