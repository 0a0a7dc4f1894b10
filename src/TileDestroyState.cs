using UnityEngine;

/// <summary>
/// The tile is destroyed: it scores data.score (a plain match's score when none is given) times
/// the cascade combo, tells its cell and the cells around it, counts as collected, and after
/// destroyPause (and once a sweep it started is over) leaves the board and goes back to the pool.
/// The kinds that set something off on destruction do it in Fire.
/// </summary>
public class TileDestroyState : TileBaseState
{
	protected TileStateData data;
	private float _time;

	public TileDestroyState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object d)
	{
		data = d as TileStateData ?? new TileStateData();
		_time = 0f;
		tile.onSpot = false;
		TileContainerBase container = tile.GetCurrentContainer();
		if (Scores())
		{
			int baseScore = data.score > 0 ? data.score : ConfigContext.Instance.configFiles.scorePoint.matchNormal;
			TileGameManager.Instance.IncreaseScoreCount(TileGameManager.Instance.GetComboScore(baseScore) + tile.extraScore);
			EffectLibrary.GetInstance().PlayTileDestroy(tile.GetPosition());
		}
		if (container != null)
		{
			container.groundContainer.column.changed = true;
			container.groundContainer.IncreaseDestroiedColumTileCount();
			if (Scores())
			{
				container.OnTileDestroied(tile);
			}
		}
		if (Scores())
		{
			tile.OnNeighbourDestroied(tile);
			TileGameManager.Instance.IncreaseItemCount(tile.itemType);
			TileGameManager.totalTileDestroyCount++;
		}
		Fire();
	}

	/// <summary>
	/// False for a silent removal (a kill).
	/// </summary>
	protected virtual bool Scores()
	{
		return true;
	}

	protected virtual void Fire()
	{
	}

	public override void OnUpdate()
	{
		_time += Time.deltaTime;
		if (_time >= config.destroyPause && !tile.destroying)
		{
			Remove();
		}
	}

	private void Remove()
	{
		TileContainerBase container = tile.GetCurrentContainer();
		if (container != null && tile.tileType != TileTypeEnum.Spawner)
		{
			if (container.registeredTile == null)
			{
				container.containerState = TileContainerStateEnum.Unfilled;
			}
			container.SetJustDestroiedMarkOn(2);
		}
		TileGameManager.Instance.activeTiles.Remove(tile);
		tile.stateMachine.ChangeState(tileBase.tileEmptyState, null);
		ObjectPoolManager.Unspawn(tile.gameObject);
	}
}
