using UnityEngine;

/// <summary>
/// The spawner atop a column: it stays on its cell and makes the new tiles that refill the
/// column below it. Containers ask it for a refill when their tile goes.
/// </summary>
public class TileSpawner : TileNormal
{
	public TileSpawner(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		tileStationaryState = spawnerStationaryState = new TileSpawnerStationaryState(this);
	}

	public override bool TestDestroyState()
	{
		return false;
	}

	public override void GoDropState(object data)
	{
	}

	public override void GoSlideState(object data)
	{
	}

	public override void GoMoveState(object data)
	{
	}

	public override void GoSwitchState(object data)
	{
	}

	public override void GoDestroyState(object data)
	{
	}

	public override void GoKillState(object data)
	{
	}

	public override void GoDelayDestroyState(object data)
	{
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		SetTileElementType(TileTypeEnum.Spawner.ToString());
	}

	/// <summary>
	/// The cell's tile is gone: its column is refilled once the running destruction is over (the
	/// board counts it as a change, so an idle board looks again).
	/// </summary>
	public void OnContainerTileDestroy(TileContainerBase container)
	{
		container.groundContainer.column.changed = true;
		TileStateMachine.changes++;
	}

	/// <summary>
	/// A new tile of a random colour (and type, by the level's odds), or the drop item given,
	/// from its kind's prefab, stacked above the spawner as the index-th of this refill, falling
	/// to the target cell.
	/// </summary>
	public Tile Spawn(TileContainerBase target, int index, ItemTypeEnum item)
	{
		TileElementEnum element = item == ItemTypeEnum.None ? ConditionConfig.Instance.RandomElement() : TileElementEnum.None;
		TileTypeEnum type = item == ItemTypeEnum.None ? ConditionConfig.Instance.RandomTileType(element) : TileTypeEnum.Item;
		GameObject go = ObjectPoolManager.Spawn((AssetLibrary.Instance.GetTilePrefab(type) ?? AssetLibrary.Instance.GetTilePrefab()).gameObject);
		Tile tile = go.GetComponent<Tile>();
		Vector3 top = _tile.GetPosition();
		go.transform.position = new Vector3(top.x, top.y + index * _tile.GetTileSize().y, TileGameManager.Instance.configData.tileLayer);
		tile.newlySpawned = true;
		tile.tileType = type;
		if (item != ItemTypeEnum.None)
		{
			tile.itemType = item;
		}
		tile.tileElementType = element;
		tile.SetNormalTileItemType(element);
		TileGameManager.Instance.activeTiles.Add(tile);
		TileStateData data = new TileStateData();
		data.targetContainer = target;
		tile.GoDropState(data);
		return tile;
	}
}
