/*
 * Owns the board's tiles and provides cube-coordinate geometry over them: neighbor and two-step
 * offsets, direction lookup, lines and segments, distance, lookup by coordinates and A* path
 * search. Instance is assigned in Awake, so it is unset before this object wakes. SearchPath keeps
 * its open and closed lists in fields, empties them on return, and writes its scores into the Tile
 * objects themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TilesManager : MonoBehaviour
{
	public static TilesManager Instance;
	public List<Tile> Tiles = new List<Tile>();
	List<Tile> openList = new List<Tile>();
	List<Tile> closeList = new List<Tile>();
	/// <summary>
	/// The six unit steps to adjacent hexes; each sums to zero, keeping x+y+z unchanged along a
	/// step.
	/// </summary>
	Vector3[] directions = new Vector3[]
	{
		new Vector3(1,-1,0),
		new Vector3(1,0,-1),
		new Vector3(0,1,-1),
		new Vector3(-1,1,0),
		new Vector3(-1,0,1),
		new Vector3(0,-1,1)
	};
	/// <summary>
	/// The six offsets to hexes two away between two neighbor directions; e.g. (2,-1,-1) is
	/// (1,-1,0) plus (1,0,-1).
	/// </summary>
	Vector3[] diagonals = new Vector3[]
	{
		new Vector3(2,-1,-1),
		new Vector3(1,1,-2),
		new Vector3(-1,2,-1),
		new Vector3(-2,1,1),
		new Vector3(-1,-1,2),
		new Vector3(1,-2,1)
	};

	public GameObject yellowEdgeGo;

	public bool CompleteScale;
	public Tile CurrentMouseInTile;
	public float ScaleTime;

	private void Awake()
	{
		Instance = this;
	}

	public Vector3 Direction(int direction)
	{
		return directions[direction];
	}
	public Vector3 Diagonal(int diagonal)
	{
		return diagonals[diagonal];
	}
	/// <summary>
	/// Returns the index of an exact unit direction, or -1.
	/// </summary>
	public int GetDirection(Vector3 v)
	{
		for (int i = 0; i < directions.Length; i++)
		{
			if (directions[i].x == v.x && directions[i].y == v.y && directions[i].z == v.z)
			{
				return i;
			}
		}
		return -1;
	}

	public int GetDiagonal(Vector3 v)
	{
		for (int i = 0; i < diagonals.Length; i++)
		{
			if (diagonals[i].Equals(v))
			{
				return i;
			}
		}
		return -1;
	}

	public int GetDirection(Tile source, Tile target)
	{

		// Tiles sharing no coordinate are not on a straight line, so no direction exists.
		if (source.x != target.x && source.y != target.y && source.z != target.z)
		{
			return -1;
		}
		// Each differing component is reduced to its sign; e.g. (0,0,0) to (3,-3,0) gives
		// (1,-1,0), index 0, and identical tiles give (0,0,0), hence -1.
		Vector3 v = new Vector3(target.x - source.x, target.y - source.y, target.z - source.z);
		if (v.x != 0)
		{
			v.x = target.x > source.x ? 1 : -1;
		}
		if (v.y != 0)
		{
			v.y = target.y > source.y ? 1 : -1;
		}
		if (v.z != 0)
		{
			v.z = target.z > source.z ? 1 : -1;

		}
		return GetDirection(v);
	}
	public Tile GetNearTile(Tile source, int dir)
	{
		Vector3 d = Direction(dir);
		Vector3 v = new Vector3(source.x + d.x, source.y + d.y, source.z + d.z);
		return GetTile(v);
	}

	public Tile GetDiagonalesTile(Tile source, int dir)
	{
		Vector3 d = Diagonal(dir);
		Vector3 v = new Vector3(source.x + d.x, source.y + d.y, source.z + d.z);
		return GetTile(v);
	}
	public Tile GetTileFromTwo(Tile a, int dir)
	{
		Vector3 d = Direction(dir);
		// Two steps along dir, skipping the middle tile.
		Vector3 v = new Vector3(a.x + 2 * d.x, a.y + 2 * d.y, a.z + 2 * d.z);
		return GetTile(v);
	}
	/// <summary>
	/// 判断是否在同一个直线上
	/// </summary>
	public bool IsSameLine(Tile a, Tile b)
	{
		return a.x == b.x || a.y == b.y || a.z == b.z;
	}

	/// <summary>
	/// 获取在一个直线上的Tile;
	/// </summary>
	public List<Tile> GetTileLine(Tile a, Tile b)
	{
		if (!IsSameLine(a, b))
		{
			return null;
		}
		List<Tile> list = new List<Tile>();
		// x is tested first, so when a and b share several coordinates the x line is taken.
		if (a.x == b.x)
		{
			foreach (var item in Tiles)
			{
				if (item.x == a.x)
				{
					list.Add(item);
				}
			}
		}
		else if (a.y == b.y)
		{
			foreach (var item in Tiles)
			{
				if (item.y == a.y)
				{
					list.Add(item);
				}
			}
		}
		else if (a.z == b.z)
		{
			foreach (var item in Tiles)
			{
				if (item.z == a.z)
				{
					list.Add(item);
				}
			}
		}
		else
		{
			return null;
		}
		return list;
	}

	/// <summary>
	/// Returns the tiles strictly between a and b, endpoints excluded. With coordinates summing to
	/// zero, each branch's sort runs from b's side toward a. For example, a=(0,2,-2) and b=(0,-1,1)
	/// collect z values -1 and 0, and ordering by y gives (0,0,0) then (0,1,-1).
	/// </summary>
	public List<Tile> GetSegment(Tile a, Tile b)
	{
		if (!IsSameLine(a, b))
		{
			return null;
		}
		List<Tile> list = new List<Tile>();
		if (a.x == b.x)
		{
			if (a.z > b.z)
			{
				foreach (var item in GetTileLine(a, b))
				{
					if (item.z < a.z && item.z > b.z)
					{
						list.Add(item);
					}
				}
				list = list.OrderBy(x => x.z).ToList();
			}
			else
			{
				foreach (var item in GetTileLine(a, b))
				{
					if (item.z > a.z && item.z < b.z)
					{
						list.Add(item);
					}
				}
				list = list.OrderBy(x => x.y).ToList();
			}
		}
		if (a.y == b.y)
		{
			if (a.z > b.z)
			{
				foreach (var item in GetTileLine(a, b))
				{
					if (item.z < a.z && item.z > b.z)
					{
						list.Add(item);
					}
				}
				list = list.OrderBy(x => x.z).ToList();
			}
			else
			{
				foreach (var item in GetTileLine(a, b))
				{
					if (item.z > a.z && item.z < b.z)
					{
						list.Add(item);
					}
				}
				list = list.OrderBy(x => x.x).ToList();
			}
		}
		if (a.z == b.z)
		{
			if (a.x > b.x)
			{
				foreach (var item in GetTileLine(a, b))
				{
					if (item.x < a.x && item.x > b.x)
					{
						list.Add(item);
					}
				}
				list = list.OrderBy(x => x.x).ToList();
			}
			else
			{
				foreach (var item in GetTileLine(a, b))
				{
					if (item.x > a.x && item.x < b.x)
					{
						list.Add(item);
					}
				}
				list = list.OrderBy(x => x.y).ToList();
			}
		}
		return list;
	}

	public float TileDistance(Tile a, Tile b)
	{
		// Cube distance is half the summed absolute differences; e.g. (0,0,0) to (2,-1,-1) is
		// (2+1+1)/2 = 2, and an adjacent hex is 1.
		return (Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) + Mathf.Abs(a.z - b.z)) / 2f;
	}

	/// <summary>
	/// Linear scan of Tiles; returns null when no tile has those coordinates.
	/// </summary>
	public Tile GetTile(Vector3 key)
	{
		foreach (var item in Instance.Tiles)
		{
			if (item.x == key.x && item.y == key.y && item.z == key.z)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the path from originTile to targetTile, both included, or null when the target
	/// cannot be reached.
	/// </summary>
	public List<Tile> SearchPath(Tile originTile, Tile targetTile)
	{
		Tile currentTile = originTile;
		openList.Add(currentTile);
		bool isSucccess = false;

		while (openList.Count > 0)
		{
			currentTile = openList[0];

			for (int i = 0, count = openList.Count; i < count; i++)
			{
				// The lowest F is taken, and of equal F the lowest H.
				if (openList[i].FValue < currentTile.FValue || openList[i].FValue == currentTile.FValue &&
					openList[i].HValue < currentTile.HValue)
				{
					currentTile = openList[i];
				}
			}
			openList.Remove(currentTile);
			closeList.Add(currentTile);
			if (currentTile.Equals(targetTile))
			{
				isSucccess = true;
				break;
			}


			List<Tile> nearTiles = currentTile.nearTiles;
			foreach (var item in nearTiles)
			{
				// A tile is expanded only if CanMove is set and it holds no enemy trap, so a
				// target other than the origin that is occupied or enemy-trapped is never reached.
				if (item.CanMove &&
				   !(item.HasTrap && item.trap.IsEnemyTrap) &&
					!closeList.Contains(item))
				{
					// The step cost is the distance to the neighbor, 1 for an adjacent hex,
					// obtained through ComputeHValue on currentTile.
					float G = currentTile.GValue + currentTile.ComputeHValue(item);
					if (G < item.GValue || !openList.Contains(item))
					{
						item.GValue = G;
						item.HValue = item.ComputeHValue(targetTile);
						item.FatherTile = currentTile;

						if (!openList.Contains(item))
						{
							openList.Add(item);
						}
					}
				}
			}
		}
		// Both lists are cleared on either outcome so the next search starts empty.
		openList.Clear();
		closeList.Clear();
		List<Tile> roadList = new List<Tile>();
		if (isSucccess)
		{
			Tile temp = targetTile;
			// Walks FatherTile links back from the target; the list is reversed afterward so it
			// starts at the origin.
			while (!temp.Equals(originTile))
			{
				roadList.Add(temp);
				temp = temp.FatherTile;
			}
			roadList.Add(temp);
		}
		else
		{
			return null;
		}
		roadList.Reverse();
		return roadList;
	}

	public void ShowYellowEdge(Tile tile)
	{
		if (!yellowEdgeGo.activeSelf)
		{
			yellowEdgeGo.SetActive(true);
		}
		yellowEdgeGo.transform.position = tile.transform.position;
	}

	public void HideYellowEdge()
	{
		if (yellowEdgeGo.activeSelf)
		{
			yellowEdgeGo.SetActive(false);
		}
	}
}
