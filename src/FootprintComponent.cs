using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Marks its object as an obstacle on the path-finding grids. The object's tag picks the grid
/// family (see ObstacleGridComponent.m_FootprintTags). The footprint is a rectangle of m_Size
/// (x by z, scaled by the object's scale) centred on the object and turned with it.
/// Static footprints are rasterized once; dynamic ones (walkers, landed pods and shields) are
/// re-rasterized whenever they have moved.
/// </summary>
[AddComponentMenu("Game Systems/Path Finding/Footprint")]
public class FootprintComponent : MonoBehaviour
{
	public bool m_Dynamic = false;
	public Vector3 m_Size = new Vector3(1.0f, 0.0f, 1.0f);

	// moving less than this since the last rasterize does not make the footprint dirty
	public float m_MoveTolerance = 0.25f;

	private Vector3 m_RasterizedPosition;
	private Vector3 m_RasterizedForward;
	private bool m_HasBeenRasterized = false;

	private Vector3 HalfExtents
	{
		get
		{
			Vector3 scale = transform.localScale;
			return new Vector3(Mathf.Abs(m_Size.x * scale.x) * 0.5f, 0.0f, Mathf.Abs(m_Size.z * scale.z) * 0.5f);
		}
	}

	/// <summary>
	/// Adds the cells of a_Grid that this footprint covers to a_Cells and remembers where it was.
	/// </summary>
	public void GetCoveredCells(PathGrid a_Grid, List<int> a_Cells)
	{
		a_Grid.GetCellsInRect(transform.position, HalfExtents, transform.rotation, a_Cells);
		m_RasterizedPosition = transform.position;
		m_RasterizedForward = transform.forward;
		m_HasBeenRasterized = true;
	}

	public bool HasMovedSinceRasterized()
	{
		if(!m_HasBeenRasterized)
			return true;

		return (transform.position - m_RasterizedPosition).sqrMagnitude > m_MoveTolerance * m_MoveTolerance ||
			Vector3.Angle(transform.forward, m_RasterizedForward) > 5.0f;
	}
}
