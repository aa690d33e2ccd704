/*
 * Marks a cover point and finds a free spot for it on an enemy path grid. Each frame, until a spot
 * is set, it asks cvr_CoverManager whether the matching grid has rasterized. The manager's Start
 * sets m_IsBuildingCover, which picks the roof grid or the ground grid. RedefinePositions then
 * tries the cover's own position, then offsets of m_CoverSpotRadius along +z, -z, +x and -x. It
 * keeps the first spot that is not blocked, and deactivates the object if all of them are blocked.
 * When given a collider, each spot tried is first pushed out from the collider's bounds. The cover
 * removes itself from the manager when destroyed.
 */
using UnityEngine;

[AddComponentMenu("Game Systems/Cover/Cover Point")]
public class cvr_Cover : MonoBehaviour {

	//-----------------------------------------------------------
	// PUBLIC VARS
	//-----------------------------------------------------------

	public bool m_Dynamic = true;
	public bool m_Duck = true;
	public bool m_CoverEnemies = true;
	public bool m_LeanLeft;
	public bool m_LeanRight;

	/// <summary>
	/// This is static, so one radius applies to every cover.
	/// </summary>
	public static float m_CoverSpotRadius = 1;
	public bool m_BeingUsed;

	/// <summary>
	/// Only roof searches in GetNearestCover compare this value.
	/// </summary>
	public int m_RoofIndex;

	[HideInInspector] public Vector3 m_BestPosition;
	[HideInInspector] public bool m_PositionsDefined;

	public bool m_IsBuildingCover;

	//-----------------------------------------------------------
	// FUNCTIONS
	//-----------------------------------------------------------

	void OnEnable(){

		// When the cover is enabled again, the in-use flag that ReturnCoverChain sets is cleared.
		m_BeingUsed = false;
	}

	//Load pathfinding grid and find suitable position
	void Update(){

		if (!m_PositionsDefined && cvr_CoverManager.m_CoverManager.GridHasRasterized(m_IsBuildingCover)) {
			RedefinePositions();
		}
	}

	void OnDestroy(){

		cvr_CoverManager.m_CoverManager.RemoveCover(this);
	}

	//Simple illustration of cover position & direction
	void OnDrawGizmos(){

		if(!Application.isPlaying){
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(this.transform.position, new Vector3(0.5f, 0.5f, 0.5f));
		} else {
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(m_BestPosition, new Vector3(0.5f, 0.5f, 0.5f));
		}
	}

	public void RedefinePositions(Collider a_Collider=null){

		// The flag is set before the search, so Update never repeats it, even when every spot is
		// blocked. Only an explicit call, such as cvr_DynamicCoverObject passing its collider,
		// runs it again.
		m_PositionsDefined = true;

		if(!cvr_CoverManager.m_CoverManager.IsBlocked(OffsetForCollider(this.transform.position, a_Collider), m_IsBuildingCover)){

			// The stored value is the same collider-offset point that passed the unblocked test.
			m_BestPosition = OffsetForCollider(this.transform.position, a_Collider);

		} else if(!cvr_CoverManager.m_CoverManager.IsBlocked(OffsetForCollider(this.transform.position + new Vector3(0, 0, m_CoverSpotRadius), a_Collider), m_IsBuildingCover)){

			m_BestPosition = OffsetForCollider(this.transform.position + new Vector3(0, 0, m_CoverSpotRadius), a_Collider);

		} else if(!cvr_CoverManager.m_CoverManager.IsBlocked(OffsetForCollider(this.transform.position + new Vector3(0, 0, -m_CoverSpotRadius), a_Collider), m_IsBuildingCover)){

			m_BestPosition = OffsetForCollider(this.transform.position + new Vector3(0, 0, -m_CoverSpotRadius), a_Collider);

		} else if(!cvr_CoverManager.m_CoverManager.IsBlocked(OffsetForCollider(this.transform.position + new Vector3(m_CoverSpotRadius, 0, 0), a_Collider), m_IsBuildingCover)){
			
			m_BestPosition = OffsetForCollider(this.transform.position + new Vector3(m_CoverSpotRadius, 0, 0), a_Collider);
			
		} else if(!cvr_CoverManager.m_CoverManager.IsBlocked(OffsetForCollider(this.transform.position + new Vector3(-m_CoverSpotRadius, 0, 0), a_Collider), m_IsBuildingCover)){
			
			m_BestPosition = OffsetForCollider(this.transform.position + new Vector3(-m_CoverSpotRadius, 0, 0), a_Collider);
			
		} else {
			// Manager queries skip inactive covers, so a cover with no free spot drops out of all
			// searches.
			this.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// The result is 2 units past the closest bounds point, in the horizontal direction of a_Pos.
	/// For example, a_Pos (5,0,0) with a closest bounds point of (3,0,0) gives direction (1,0,0)
	/// and the result (5,0,0). A point inside the bounds gives a zero direction, so it comes back
	/// unchanged.
	/// </summary>
	private Vector3 OffsetForCollider(Vector3 a_Pos, Collider a_Collider=null){

		if(a_Collider == null){
			return a_Pos;
		}

		Vector3 outVec = a_Pos;

		outVec = a_Collider.ClosestPointOnBounds(outVec);

		Vector3 diff = a_Pos - outVec;
		diff = new Vector3(diff.x, 0.0f, diff.z);
		diff.Normalize();

		outVec += diff * 2.0f;

		return outVec;
	}
}
