// Stands in for the third-party grid path-finding plug-in (SimplePath-style) that the game's
// units and LevelAssetHookup use: PathManagerComponent (owns the grid),
// SteeringAgentComponent (moves its unit along a path and reports arrival) and PathGrid (the grid
// of cells behind ObstacleGridComponent.m_pathGrid). A small working replacement written from
// the callers: an A* search over a grid of cells whose blocked cells come from rasterized
// footprints, and an agent that really moves its transform every frame.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A flat grid of square cells on the XZ plane. Each cell holds a count of the obstacles that
/// cover it; a cell with a count above zero is blocked. Positions outside the grid count as
/// blocked.
/// </summary>
public class PathGrid
{
	private Vector3 m_Origin;
	private int m_NumColumns;
	private int m_NumRows;
	private float m_CellSize;
	private int[] m_BlockedCount;

	// The 8 neighbour offsets (column, row); the diagonal ones come last.
	private static readonly int[] s_NeighbourColumn = { 1, -1, 0, 0, 1, 1, -1, -1 };
	private static readonly int[] s_NeighbourRow = { 0, 0, 1, -1, 1, -1, 1, -1 };
	private const float DIAGONAL_COST = 1.41421356f;

	/// <summary>
	/// a_Origin is the corner of cell 0 (lowest x and z).
	/// </summary>
	public PathGrid(Vector3 a_Origin, int a_NumColumns, int a_NumRows, float a_CellSize)
	{
		m_Origin = a_Origin;
		m_NumColumns = Mathf.Max(1, a_NumColumns);
		m_NumRows = Mathf.Max(1, a_NumRows);
		m_CellSize = a_CellSize > 0.0f ? a_CellSize : 1.0f;
		m_BlockedCount = new int[m_NumColumns * m_NumRows];
	}

	public int GetColumn(Vector3 a_Position)
	{
		return Mathf.FloorToInt((a_Position.x - m_Origin.x) / m_CellSize);
	}

	public int GetRow(Vector3 a_Position)
	{
		return Mathf.FloorToInt((a_Position.z - m_Origin.z) / m_CellSize);
	}

	public bool IsInBounds(int a_Column, int a_Row)
	{
		return a_Column >= 0 && a_Column < m_NumColumns && a_Row >= 0 && a_Row < m_NumRows;
	}

	/// <summary>
	/// Returns -1 for a position outside the grid.
	/// </summary>
	public int GetCellIndex(Vector3 a_Position)
	{
		int column = GetColumn(a_Position);
		int row = GetRow(a_Position);
		if (!IsInBounds(column, row))
		{
			return -1;
		}
		return row * m_NumColumns + column;
	}

	public int GetCellIndex(int a_Column, int a_Row)
	{
		return a_Row * m_NumColumns + a_Column;
	}

	/// <summary>
	/// Centre of the cell at the grid's height.
	/// </summary>
	public Vector3 GetCellCenter(int a_CellIndex)
	{
		int column = a_CellIndex % m_NumColumns;
		int row = a_CellIndex / m_NumColumns;
		return new Vector3(m_Origin.x + (column + 0.5f) * m_CellSize, m_Origin.y, m_Origin.z + (row + 0.5f) * m_CellSize);
	}

	public bool IsBlocked(int a_CellIndex)
	{
		if (a_CellIndex < 0 || a_CellIndex >= m_BlockedCount.Length)
		{
			return true;
		}
		return m_BlockedCount[a_CellIndex] > 0;
	}

	/// <summary>
	/// True for a cell covered by an obstacle, and for any position off the grid.
	/// </summary>
	public bool IsBlocked(Vector3 a_Position)
	{
		return IsBlocked(GetCellIndex(a_Position));
	}

	public void AddBlocker(int a_CellIndex)
	{
		if (a_CellIndex >= 0 && a_CellIndex < m_BlockedCount.Length)
		{
			m_BlockedCount[a_CellIndex]++;
		}
	}

	public void RemoveBlocker(int a_CellIndex)
	{
		if (a_CellIndex >= 0 && a_CellIndex < m_BlockedCount.Length && m_BlockedCount[a_CellIndex] > 0)
		{
			m_BlockedCount[a_CellIndex]--;
		}
	}

	/// <summary>
	/// Adds to a_Cells every cell whose centre lies inside the rectangle with the given centre,
	/// half extents (x and z, in the rectangle's own frame) and rotation (only its yaw matters
	/// since the test is made on the XZ plane).
	/// </summary>
	public void GetCellsInRect(Vector3 a_Center, Vector3 a_HalfExtents, Quaternion a_Rotation, List<int> a_Cells)
	{
		float halfX = Mathf.Abs(a_HalfExtents.x);
		float halfZ = Mathf.Abs(a_HalfExtents.z);

		// Bounding box of the 4 rotated corners on the XZ plane.
		Vector3 cornerA = a_Rotation * new Vector3(halfX, 0.0f, halfZ);
		Vector3 cornerB = a_Rotation * new Vector3(halfX, 0.0f, -halfZ);
		float extentX = Mathf.Max(Mathf.Abs(cornerA.x), Mathf.Abs(cornerB.x));
		float extentZ = Mathf.Max(Mathf.Abs(cornerA.z), Mathf.Abs(cornerB.z));

		int minColumn = Mathf.Max(0, GetColumn(new Vector3(a_Center.x - extentX, 0.0f, 0.0f)));
		int maxColumn = Mathf.Min(m_NumColumns - 1, GetColumn(new Vector3(a_Center.x + extentX, 0.0f, 0.0f)));
		int minRow = Mathf.Max(0, GetRow(new Vector3(0.0f, 0.0f, a_Center.z - extentZ)));
		int maxRow = Mathf.Min(m_NumRows - 1, GetRow(new Vector3(0.0f, 0.0f, a_Center.z + extentZ)));

		Quaternion inverse = Quaternion.Inverse(a_Rotation);
		for (int row = minRow; row <= maxRow; row++)
		{
			for (int column = minColumn; column <= maxColumn; column++)
			{
				int index = GetCellIndex(column, row);
				Vector3 offset = GetCellCenter(index) - a_Center;
				offset.y = 0.0f;
				Vector3 local = inverse * offset;
				if (Mathf.Abs(local.x) <= halfX && Mathf.Abs(local.z) <= halfZ)
				{
					a_Cells.Add(index);
				}
			}
		}

		// A footprint smaller than a cell still blocks the cell under its centre.
		if (a_Cells.Count == 0)
		{
			int centreCell = GetCellIndex(a_Center);
			if (centreCell >= 0)
			{
				a_Cells.Add(centreCell);
			}
		}
	}

	/// <summary>
	/// A* over the 8-connected grid; diagonal steps may not cut the corner of a blocked cell.
	/// Returns the way points from the start to the goal (the last one is the goal itself when its
	/// cell is open). An agent standing on blocked cells may walk off them (a walker on its own
	/// footprint, a unit spawned inside an obstacle); when the goal cannot be reached the path
	/// ends at the reachable cell nearest to it. Returns null only when the start is off the grid.
	/// </summary>
	public List<Vector3> FindPath(Vector3 a_Start, Vector3 a_Goal)
	{
		int startCell = GetCellIndex(a_Start);
		if (startCell < 0)
		{
			return null;
		}

		int goalCell = GetCellIndex(a_Goal);
		bool goalReachable = goalCell >= 0 && !IsBlocked(goalCell);
		int goalColumn = Mathf.Clamp(GetColumn(a_Goal), 0, m_NumColumns - 1);
		int goalRow = Mathf.Clamp(GetRow(a_Goal), 0, m_NumRows - 1);

		int numCells = m_BlockedCount.Length;
		float[] costSoFar = new float[numCells];
		int[] cameFrom = new int[numCells];
		bool[] closed = new bool[numCells];
		for (int i = 0; i < numCells; i++)
		{
			costSoFar[i] = float.MaxValue;
			cameFrom[i] = -1;
		}

		MinHeap open = new MinHeap();
		costSoFar[startCell] = 0.0f;
		open.Push(startCell, Heuristic(startCell, goalColumn, goalRow));

		int bestCell = startCell;
		float bestHeuristic = Heuristic(startCell, goalColumn, goalRow);
		bool found = false;

		while (open.Count > 0)
		{
			int current = open.Pop();
			if (closed[current])
			{
				continue;
			}
			closed[current] = true;

			if (goalReachable && current == goalCell)
			{
				found = true;
				bestCell = current;
				break;
			}

			float h = Heuristic(current, goalColumn, goalRow);
			if (h < bestHeuristic)
			{
				bestHeuristic = h;
				bestCell = current;
			}

			int column = current % m_NumColumns;
			int row = current / m_NumColumns;
			for (int n = 0; n < 8; n++)
			{
				int nColumn = column + s_NeighbourColumn[n];
				int nRow = row + s_NeighbourRow[n];
				if (!IsInBounds(nColumn, nRow))
				{
					continue;
				}
				int neighbour = GetCellIndex(nColumn, nRow);
				// Blocked cells can only be crossed from blocked cells: an agent standing on its own
				// (or any) obstacle may walk off it, but nobody walks onto one.
				bool insideObstacle = IsBlocked(current);
				if (closed[neighbour] || (IsBlocked(neighbour) && !insideObstacle))
				{
					continue;
				}

				float stepCost = insideObstacle ? 2.0f : 1.0f;
				if (n >= 4)
				{
					// no squeezing diagonally between two blocked cells or past a blocked corner
					if (!insideObstacle && (IsBlocked(GetCellIndex(nColumn, row)) || IsBlocked(GetCellIndex(column, nRow))))
					{
						continue;
					}
					stepCost *= DIAGONAL_COST;
				}

				float newCost = costSoFar[current] + stepCost;
				if (newCost < costSoFar[neighbour])
				{
					costSoFar[neighbour] = newCost;
					cameFrom[neighbour] = current;
					open.Push(neighbour, newCost + Heuristic(neighbour, goalColumn, goalRow));
				}
			}
		}

		// Walk back from the end cell to the start.
		List<int> cells = new List<int>();
		for (int cell = bestCell; cell != -1; cell = cameFrom[cell])
		{
			cells.Add(cell);
			if (cell == startCell)
			{
				break;
			}
		}
		cells.Reverse();

		List<Vector3> path = new List<Vector3>();
		// The start cell is where the agent already is; keep the turning points only.
		for (int i = 1; i < cells.Count; i++)
		{
			bool isLast = (i == cells.Count - 1);
			if (!isLast)
			{
				int prev = cells[i - 1];
				int next = cells[i + 1];
				int dColumnIn = (cells[i] % m_NumColumns) - (prev % m_NumColumns);
				int dRowIn = (cells[i] / m_NumColumns) - (prev / m_NumColumns);
				int dColumnOut = (next % m_NumColumns) - (cells[i] % m_NumColumns);
				int dRowOut = (next / m_NumColumns) - (cells[i] / m_NumColumns);
				if (dColumnIn == dColumnOut && dRowIn == dRowOut)
				{
					continue;
				}
			}
			Vector3 point = GetCellCenter(cells[i]);
			point.y = a_Start.y;
			path.Add(point);
		}

		if (found)
		{
			// The last way point is the exact goal, not its cell centre.
			Vector3 goal = new Vector3(a_Goal.x, a_Start.y, a_Goal.z);
			if (path.Count > 0)
			{
				path[path.Count - 1] = goal;
			}
			else
			{
				path.Add(goal);
			}
		}
		else if (path.Count == 0 && bestCell == startCell && goalReachable == false && goalCell == startCell)
		{
			// Already standing in the (blocked) goal cell.
			path.Add(new Vector3(a_Goal.x, a_Start.y, a_Goal.z));
		}

		return path;
	}

	private float Heuristic(int a_Cell, int a_GoalColumn, int a_GoalRow)
	{
		int dColumn = Mathf.Abs((a_Cell % m_NumColumns) - a_GoalColumn);
		int dRow = Mathf.Abs((a_Cell / m_NumColumns) - a_GoalRow);
		int straight = Mathf.Abs(dColumn - dRow);
		int diagonal = Mathf.Min(dColumn, dRow);
		return straight + diagonal * DIAGONAL_COST;
	}

	/// <summary>
	/// Binary heap of (cell, priority) pairs, smallest priority first.
	/// </summary>
	private class MinHeap
	{
		private List<int> m_Cells = new List<int>();
		private List<float> m_Priorities = new List<float>();

		public int Count { get { return m_Cells.Count; } }

		public void Push(int a_Cell, float a_Priority)
		{
			m_Cells.Add(a_Cell);
			m_Priorities.Add(a_Priority);
			int i = m_Cells.Count - 1;
			while (i > 0)
			{
				int parent = (i - 1) / 2;
				if (m_Priorities[parent] <= m_Priorities[i])
				{
					break;
				}
				Swap(i, parent);
				i = parent;
			}
		}

		public int Pop()
		{
			int top = m_Cells[0];
			int last = m_Cells.Count - 1;
			m_Cells[0] = m_Cells[last];
			m_Priorities[0] = m_Priorities[last];
			m_Cells.RemoveAt(last);
			m_Priorities.RemoveAt(last);

			int i = 0;
			while (true)
			{
				int left = i * 2 + 1;
				int right = left + 1;
				int smallest = i;
				if (left < m_Cells.Count && m_Priorities[left] < m_Priorities[smallest])
				{
					smallest = left;
				}
				if (right < m_Cells.Count && m_Priorities[right] < m_Priorities[smallest])
				{
					smallest = right;
				}
				if (smallest == i)
				{
					break;
				}
				Swap(i, smallest);
				i = smallest;
			}
			return top;
		}

		private void Swap(int a, int b)
		{
			int cell = m_Cells[a];
			m_Cells[a] = m_Cells[b];
			m_Cells[b] = cell;
			float priority = m_Priorities[a];
			m_Priorities[a] = m_Priorities[b];
			m_Priorities[b] = priority;
		}
	}
}

/// <summary>
/// Owns a path grid laid over the level (centred on this transform unless m_CenterOnTransform is
/// off, in which case m_GridOrigin is the corner of cell 0) and answers path requests on it.
/// Obstacle grids rasterize their footprints into this grid, so paths go around them.
/// </summary>
public class PathManagerComponent : MonoBehaviour
{
	public int m_NumColumns = 128;
	public int m_NumRows = 128;
	public float m_CellSize = 1.0f;
	public bool m_CenterOnTransform = true;
	public Vector3 m_GridOrigin = Vector3.zero;

	private PathGrid m_pathGrid = null;

	private void Awake()
	{
		GetPathGrid();
	}

	/// <summary>
	/// The grid is made on first use, so callers that wake before this component still get it.
	/// </summary>
	public PathGrid GetPathGrid()
	{
		if (m_pathGrid == null)
		{
			Vector3 origin = m_GridOrigin;
			if (m_CenterOnTransform)
			{
				origin = transform.position - new Vector3(m_NumColumns * m_CellSize * 0.5f, 0.0f, m_NumRows * m_CellSize * 0.5f);
			}
			m_pathGrid = new PathGrid(origin, m_NumColumns, m_NumRows, m_CellSize);
		}
		return m_pathGrid;
	}

	public bool IsBlocked(Vector3 a_Position)
	{
		return GetPathGrid().IsBlocked(a_Position);
	}
}

/// <summary>
/// Moves its transform along a path toward a position or a (moving) target at m_maxSpeed each
/// frame, turns toward the way it is going at m_TurnSpeed, plays the walk animation while moving,
/// and calls the success callbacks once it is within m_arrivalDistance of the goal.
/// </summary>
public class SteeringAgentComponent : MonoBehaviour
{
	public delegate void SteeringRequestCallback();

	public float m_maxSpeed = 3.5f;
	public float m_arrivalDistance = 0.5f;
	public float m_TurnSpeed = 5.0f;
	public float m_walkAnimSpeedModifier = 1.0f;
	// Distance at which an intermediate way point counts as passed.
	public float m_waypointDistance = 0.3f;
	// A followed target that moves this far from where the path led re-plans the path.
	public float m_repathDistance = 1.0f;
	public float m_repathInterval = 0.5f;

	public string animStringWalk = "walk";
	public string animStringIdle = "idle";
	public float m_animFadeTime = 0.2f;

	/// <summary>
	/// The animation of the model that is shown (TegraModelManager swaps it for the visible one).
	/// </summary>
	public Animation Anim;

	/// <summary>
	/// Grid the paths are planned on; with none (or m_UsePathGrid off) the agent moves straight
	/// at its goal in 3D, as a flying unit does.
	/// </summary>
	public PathManagerComponent m_pathManager;
	public bool m_UsePathGrid = true;

	private List<SteeringRequestCallback> m_SuccessCallbacks = new List<SteeringRequestCallback>();

	private bool m_Steering = false;
	private Vector3 m_Goal;
	private Transform m_GoalTransform = null;
	private Vector3 m_PathPlannedFor;
	private float m_RepathTimer;
	private List<Vector3> m_Path = null;
	private int m_PathIndex = 0;
	// false when the goal lies in a blocked or cut-off cell: the path then ends as near as it gets
	private bool m_PathReachesGoal = true;

	private string m_ArbitraryAnim = string.Empty;
	private string m_ArbitraryNextAnim = string.Empty;
	private bool m_ArbitraryStopsMovement = false;
	private bool m_ArbitraryResumeWalk = false;
	private float m_ArbitraryFadeTime = 0.0f;

	private void Awake()
	{
		if (Anim == null)
		{
			Anim = GetComponentInChildren<Animation>();
		}
	}

	private void OnDisable()
	{
		// A pooled unit comes back without its old orders.
		m_Steering = false;
		m_GoalTransform = null;
		m_Path = null;
		m_ArbitraryAnim = string.Empty;
		m_ArbitraryStopsMovement = false;
	}

	public void AddToSteeringSuccessCallbacks(SteeringRequestCallback a_Callback)
	{
		if (a_Callback != null && !m_SuccessCallbacks.Contains(a_Callback))
		{
			m_SuccessCallbacks.Add(a_Callback);
		}
	}

	/// <summary>
	/// Lets the agent move again after an animation held it in place.
	/// </summary>
	public void AllowMovement()
	{
		m_ArbitraryStopsMovement = false;
	}

	public void SteerToPosition(Vector3 a_Goal)
	{
		m_GoalTransform = null;
		BeginSteering(a_Goal);
	}

	public void SteerToTarget(Transform a_Target)
	{
		if (a_Target == null)
		{
			return;
		}
		m_GoalTransform = a_Target;
		BeginSteering(a_Target.position);
	}

	/// <summary>
	/// Drops the current request without calling the success callbacks.
	/// </summary>
	public void StopSteering()
	{
		m_Steering = false;
		m_GoalTransform = null;
		m_Path = null;
	}

	public void PlayArbitraryAnimation(string a_AnimName, bool a_StopMovement, bool a_ResumeWalk, string a_NextAnim)
	{
		PlayArbitraryAnimation(a_AnimName, a_StopMovement, a_ResumeWalk, a_NextAnim, m_animFadeTime);
	}

	/// <summary>
	/// Plays a one-off animation (shoot, crouch, attack ...) over the walk cycle: blended in over
	/// a_FadeTime (or cut to at once for a fade of 0), holding the agent in place while it plays
	/// when a_StopMovement is set. When it has finished a_NextAnim (if any) is blended in, and
	/// with a_ResumeWalk the walk cycle takes over again once the agent moves.
	/// </summary>
	public void PlayArbitraryAnimation(string a_AnimName, bool a_StopMovement, bool a_ResumeWalk, string a_NextAnim, float a_FadeTime)
	{
		m_ArbitraryAnim = a_AnimName == null ? string.Empty : a_AnimName;
		m_ArbitraryNextAnim = a_NextAnim == null ? string.Empty : a_NextAnim;
		m_ArbitraryStopsMovement = a_StopMovement;
		m_ArbitraryResumeWalk = a_ResumeWalk;
		m_ArbitraryFadeTime = a_FadeTime;

		if (Anim != null && m_ArbitraryAnim != string.Empty)
		{
			if (a_FadeTime > 0.0f)
			{
				Anim.CrossFade(m_ArbitraryAnim, a_FadeTime);
			}
			else
			{
				Anim.Play(m_ArbitraryAnim);
			}
		}
	}

	private bool HasAnimation(string a_Name)
	{
		return Anim != null && a_Name != null && a_Name != string.Empty && Anim[a_Name] != null;
	}

	private bool IsPlayingArbitraryAnimation()
	{
		return m_ArbitraryAnim != string.Empty && Anim != null && Anim.IsPlaying(m_ArbitraryAnim);
	}

	private void BeginSteering(Vector3 a_Goal)
	{
		m_Goal = a_Goal;
		m_Steering = true;
		PlanPath();
	}

	private PathGrid GetGrid()
	{
		if (!m_UsePathGrid)
		{
			return null;
		}
		if (m_pathManager == null)
		{
			m_pathManager = (PathManagerComponent)FindObjectOfType(typeof(PathManagerComponent));
		}
		return m_pathManager != null ? m_pathManager.GetPathGrid() : null;
	}

	private void PlanPath()
	{
		m_PathPlannedFor = m_Goal;
		m_RepathTimer = 0.0f;
		m_PathIndex = 0;

		PathGrid grid = GetGrid();
		m_Path = null;
		if (grid != null)
		{
			m_Path = grid.FindPath(transform.position, m_Goal);
		}
		if (m_Path == null)
		{
			// No grid, or the agent is off it: head straight for the goal.
			m_Path = new List<Vector3>();
			m_Path.Add(grid != null ? new Vector3(m_Goal.x, transform.position.y, m_Goal.z) : m_Goal);
			m_PathReachesGoal = true;
		}
		else if (m_Path.Count == 0)
		{
			// The goal cannot be reached and no cell is nearer to it than this one.
			m_Path.Add(transform.position);
			m_PathReachesGoal = false;
		}
		else
		{
			Vector3 last = m_Path[m_Path.Count - 1];
			m_PathReachesGoal = (last.x == m_Goal.x && last.z == m_Goal.z);
		}
	}

	private bool OnGrid { get { return m_UsePathGrid && m_pathManager != null; } }

	private Vector3 Flatten(Vector3 a_Vector)
	{
		return OnGrid ? new Vector3(a_Vector.x, 0.0f, a_Vector.z) : a_Vector;
	}

	private void Update()
	{
		UpdateArbitraryAnimation();

		if (!m_Steering)
		{
			return;
		}

		float deltaTime = Time.deltaTime;

		if (m_GoalTransform != null)
		{
			if (!m_GoalTransform.gameObject.active)
			{
				// the followed target went away: stop where we are
				StopSteering();
				return;
			}
			m_Goal = m_GoalTransform.position;
			m_RepathTimer += deltaTime;
			if (m_RepathTimer >= m_repathInterval && Flatten(m_Goal - m_PathPlannedFor).magnitude > m_repathDistance)
			{
				PlanPath();
			}
		}

		if (Flatten(m_Goal - transform.position).magnitude <= m_arrivalDistance)
		{
			Arrive();
			return;
		}

		if ((m_ArbitraryStopsMovement && IsPlayingArbitraryAnimation()) || deltaTime <= 0.0f)
		{
			return;
		}

		// Skip the way points already reached.
		while (m_PathIndex < m_Path.Count - 1 && Flatten(m_Path[m_PathIndex] - transform.position).magnitude <= m_waypointDistance)
		{
			m_PathIndex++;
		}

		Vector3 waypoint = m_Path[m_PathIndex];
		bool lastLeg = (m_PathIndex == m_Path.Count - 1);
		if (lastLeg && !m_PathReachesGoal && Flatten(waypoint - transform.position).magnitude <= 0.01f)
		{
			// As near to an unreachable goal as the grid lets it get.
			Arrive();
			return;
		}
		if (lastLeg && m_PathReachesGoal && m_GoalTransform != null)
		{
			// The last leg follows the target itself.
			waypoint = OnGrid ? new Vector3(m_Goal.x, transform.position.y, m_Goal.z) : m_Goal;
		}

		Vector3 toWaypoint = waypoint - transform.position;
		if (OnGrid)
		{
			toWaypoint.y = 0.0f;
		}

		float distance = toWaypoint.magnitude;
		float step = m_maxSpeed * deltaTime;
		if (distance > 0.0001f)
		{
			Vector3 direction = toWaypoint / distance;
			transform.position = transform.position + direction * Mathf.Min(step, distance);

			Vector3 facing = new Vector3(direction.x, 0.0f, direction.z);
			if (facing.sqrMagnitude > 0.0001f)
			{
				transform.forward = Vector3.Lerp(transform.forward, facing.normalized, Mathf.Min(1.0f, m_TurnSpeed * deltaTime));
			}
		}

		PlayWalkAnimation();

		if (Flatten(m_Goal - transform.position).magnitude <= m_arrivalDistance)
		{
			Arrive();
		}
	}

	private void PlayWalkAnimation()
	{
		if (!HasAnimation(animStringWalk))
		{
			return;
		}
		if (IsPlayingArbitraryAnimation() && !m_ArbitraryResumeWalk)
		{
			return;
		}
		AnimationState walkState = Anim[animStringWalk];
		if (walkState != null)
		{
			walkState.speed = m_walkAnimSpeedModifier;
		}
		if (!Anim.IsPlaying(animStringWalk))
		{
			Anim.CrossFade(animStringWalk, m_animFadeTime);
		}
	}

	/// <summary>
	/// When the one-off animation has run out, blend to the animation that should follow it.
	/// </summary>
	private void UpdateArbitraryAnimation()
	{
		if (m_ArbitraryAnim == string.Empty || Anim == null)
		{
			return;
		}
		if (!Anim.IsPlaying(m_ArbitraryAnim))
		{
			m_ArbitraryAnim = string.Empty;
			m_ArbitraryStopsMovement = false;
			if (m_ArbitraryNextAnim != string.Empty)
			{
				Anim.CrossFade(m_ArbitraryNextAnim, m_ArbitraryFadeTime > 0.0f ? m_ArbitraryFadeTime : m_animFadeTime);
			}
			m_ArbitraryNextAnim = string.Empty;
		}
	}

	private void Arrive()
	{
		m_Steering = false;
		m_GoalTransform = null;
		m_Path = null;

		if (Anim != null && !IsPlayingArbitraryAnimation() && HasAnimation(animStringWalk) && Anim.IsPlaying(animStringWalk) && HasAnimation(animStringIdle))
		{
			Anim.CrossFade(animStringIdle, m_animFadeTime);
		}

		// Callbacks may issue a new request (or cancel), so they run over a copy.
		List<SteeringRequestCallback> callbacks = new List<SteeringRequestCallback>(m_SuccessCallbacks);
		foreach (SteeringRequestCallback callback in callbacks)
		{
			callback();
		}
	}
}
