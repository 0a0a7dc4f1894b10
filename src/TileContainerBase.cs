using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One cell of the board (a 2D box on the TileContainer layer under ContainerGroup). On Start it
/// finds its neighbours and the cells in each of the eight directions by ray casts, nearest first,
/// and its ground cell: the lowest cell tiles can fall to in its column. It finds the tile and the
/// blockers on it by point casts and passes destruction on to the blockers that listen to it.
/// </summary>
public class TileContainerBase : MonoBehaviour
{
	public delegate void TileHandler(TileBehaviour tile);
	public delegate void BlockerHandler(Blocker blocker);

	public event TileHandler OnTileDestriedEvent;
	public event BlockerHandler OnBlockerDestriedEvent;
	public event TileHandler OnTileNeighbourDestroiedEvent;

	public TileContainerTypeEnum containerType;
	public TileContainerStateEnum containerState = TileContainerStateEnum.Unfilled;

	public bool isCaged;
	public bool isObstacle;
	public bool isSpidered;
	public bool isBookedByEye;
	public bool haveStockTile;
	public bool proletariatContainer;
	public bool triggeredToSpawn;

	public Tile registeredTile;
	/// <summary>
	/// Found on first use: the spawner tile takes its kind after the cells start.
	/// </summary>
	public TileSpawner currentSpawner
	{
		get { if (_currentSpawner == null) { InitCurrentSpawner(); } return _currentSpawner; }
		set { _currentSpawner = value; }
	}
	private TileSpawner _currentSpawner;
	public TileContainerBase groundContainer;
	/// <summary>
	/// This cell's column, as the ground cell of a column keeps it.
	/// </summary>
	public ContainerColumn column = new ContainerColumn();
	public int destroiedColumTileCount;

	public TileContainerBase neighborUp;
	public TileContainerBase neighborDown;
	public TileContainerBase neighborLeft;
	public TileContainerBase neighborRight;
	public ContainerList upwardContainers = new ContainerList();
	public ContainerList downwardContainers = new ContainerList();
	public List<TileContainerBase> leftContainers = new List<TileContainerBase>();
	public List<TileContainerBase> rightContainers = new List<TileContainerBase>();
	public List<TileContainerBase> leftUpContainers = new List<TileContainerBase>();
	public List<TileContainerBase> rightUpContainers = new List<TileContainerBase>();
	public List<TileContainerBase> leftDownContainers = new List<TileContainerBase>();
	public List<TileContainerBase> rightDownContainers = new List<TileContainerBase>();

	[SerializeField]
	private Vector2 _containerSize = Vector2.one;
	private int _justDestroiedUntil;

	void Start()
	{
		int mask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
		Vector3 p = GetPosition();
		float w = _containerSize.x * 0.5f, h = _containerSize.y * 0.5f;
		Collect(Physics2D.RaycastAll(p + new Vector3(0f, h + 0.05f, 0f), Vector2.up, 100f, mask), upwardContainers);
		Collect(Physics2D.RaycastAll(p - new Vector3(0f, h + 0.05f, 0f), -Vector2.up, 100f, mask), downwardContainers);
		Collect(Physics2D.RaycastAll(p - new Vector3(w + 0.05f, 0f, 0f), -Vector2.right, 100f, mask), leftContainers);
		Collect(Physics2D.RaycastAll(p + new Vector3(w + 0.05f, 0f, 0f), Vector2.right, 100f, mask), rightContainers);
		Collect(Physics2D.RaycastAll(p + new Vector3(-w, h, 0f), new Vector2(-_containerSize.x, _containerSize.y), 100f, mask), leftUpContainers);
		Collect(Physics2D.RaycastAll(p + new Vector3(w, h, 0f), new Vector2(_containerSize.x, _containerSize.y), 100f, mask), rightUpContainers);
		Collect(Physics2D.RaycastAll(p + new Vector3(-w, -h, 0f), new Vector2(-_containerSize.x, -_containerSize.y), 100f, mask), leftDownContainers);
		Collect(Physics2D.RaycastAll(p + new Vector3(w, -h, 0f), new Vector2(_containerSize.x, -_containerSize.y), 100f, mask), rightDownContainers);
		neighborUp = Adjacent(upwardContainers);
		neighborDown = Adjacent(downwardContainers);
		neighborLeft = Adjacent(leftContainers);
		neighborRight = Adjacent(rightContainers);
		UpdateGroundContainer();
	}

	private void Collect(RaycastHit2D[] hits, List<TileContainerBase> into)
	{
		into.Clear();
		foreach (RaycastHit2D hit in hits)
		{
			TileContainerBase c = hit.collider.GetComponent<TileContainerBase>();
			if (c != null && c != this)
			{
				into.Add(c);
			}
		}
	}

	private TileContainerBase Adjacent(List<TileContainerBase> line)
	{
		if (line.Count == 0)
		{
			return null;
		}
		Vector3 d = line[0].GetPosition() - GetPosition();
		return Mathf.Abs(d.x) <= _containerSize.x * 1.01f && Mathf.Abs(d.y) <= _containerSize.y * 1.01f ? line[0] : null;
	}

	/// <summary>
	/// The lowest cell tiles reach falling from here: down the column, past empty cells, until a
	/// hole or an obstacle.
	/// </summary>
	public void UpdateGroundContainer()
	{
		groundContainer = this;
		foreach (TileContainerBase c in downwardContainers)
		{
			if (c.containerType == TileContainerTypeEnum.Solid || c.isObstacle)
			{
				break;
			}
			if (c.containerType == TileContainerTypeEnum.Normal)
			{
				groundContainer = c;
			}
		}
	}

	/// <summary>
	/// The spawner atop this cell's column, if the column has one.
	/// </summary>
	public void InitCurrentSpawner()
	{
		for (int i = upwardContainers.Count - 1; i >= 0; i--)
		{
			if (upwardContainers[i].containerType == TileContainerTypeEnum.Spawner)
			{
				Tile t = upwardContainers[i].GetCurrentTile();
				_currentSpawner = t == null ? null : t.currentTile as TileSpawner;
				return;
			}
		}
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public Vector2 GetContainerSize()
	{
		return _containerSize;
	}

	/// <summary>
	/// The tile on this cell (a spawner included), or null.
	/// </summary>
	public Tile GetCurrentTile()
	{
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(GetPosition(), Vector2.zero, Mathf.Infinity, LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.Tile)))
		{
			Tile t = hit.collider.GetComponent<Tile>();
			if (t != null)
			{
				return t;
			}
		}
		return null;
	}

	public Tile GetCurrentTileBesideSpawner()
	{
		Tile t = GetCurrentTile();
		return t != null && t.tileType == TileTypeEnum.Spawner ? null : t;
	}

	/// <summary>
	/// The tile resting on this cell that a match may take, or null.
	/// </summary>
	public Tile GetCurrentMatchableTile()
	{
		Tile t = GetCurrentTileBesideSpawner();
		return t != null && t.currentTile.TestStationaryState() && TileMerge.MatchElement(t) != TileElementEnum.None ? t : null;
	}

	/// <summary>
	/// The blockers whose colliders cover this cell (a muted blocker is not found).
	/// </summary>
	public List<Blocker> GetCurrentBlockers()
	{
		List<Blocker> blockers = new List<Blocker>();
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(GetPosition(), Vector2.zero, Mathf.Infinity, ~0))
		{
			Blocker b = hit.collider.GetComponent<Blocker>();
			if (b != null)
			{
				blockers.Add(b);
			}
		}
		return blockers;
	}

	public void OnTileDestroied(TileBehaviour tile)
	{
		if (OnTileDestriedEvent != null)
		{
			OnTileDestriedEvent(tile);
		}
	}

	public void OnBlockerDestroied(Blocker blocker)
	{
		if (OnBlockerDestriedEvent != null)
		{
			OnBlockerDestriedEvent(blocker);
		}
	}

	public void OnTileNeighbourDestroied(TileBehaviour tile)
	{
		if (OnTileNeighbourDestroiedEvent != null)
		{
			OnTileNeighbourDestroiedEvent(tile);
		}
	}

	public void IncreaseDestroiedColumTileCount()
	{
		destroiedColumTileCount++;
	}

	public void AddDestroiedColumTileCount(int count)
	{
		destroiedColumTileCount += count;
	}

	/// <summary>
	/// Marks the cell as just emptied for the next frames.
	/// </summary>
	public void SetJustDestroiedMarkOn(int frames)
	{
		_justDestroiedUntil = Time.frameCount + frames;
	}

	public bool IsJustDestroied()
	{
		return Time.frameCount < _justDestroiedUntil;
	}
}
