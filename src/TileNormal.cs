/// <summary>
/// A plain coloured tile: it rests, falls, slides, takes the player's swipe, switches places and
/// is destroyed. The other kinds build on it.
/// </summary>
public class TileNormal : TileBase
{
	public TileNormal(Tile tile)
	{
		_tile = tile;
		_parObject = tile.gameObject;
		stateMachine = tile.stateMachine;
		InitTile();
		InitStates();
	}

	protected override void InitTile()
	{
	}

	protected override void InitStates()
	{
		tileStationaryState = new TileStationaryState(this);
		dropState = new TileDropState(this);
		slideState = new TileSlideState(this);
		moveState = new TileMoveState(this);
		switchState = new TileSwitchState(this);
		destroyState = new TileDestroyState(this);
		killState = new TileKillState(this);
		delayDestroyState = new TileDelayDestroyState(this);
		tileEmptyState = new TileEmptyState(this);
	}

	public override bool TestStationaryState()
	{
		return stateMachine.currentState is TileStationaryState;
	}

	/// <summary>
	/// True in any destroy-like state: destroyed, killed or waiting to be destroyed.
	/// </summary>
	public override bool TestDestroyState()
	{
		return stateMachine.currentState is TileDestroyState || stateMachine.currentState is TileDelayDestroyState;
	}

	public override void GoStationaryState(object data)
	{
		stateMachine.ChangeState(tileStationaryState, data);
	}

	public override void GoDropState(object data)
	{
		stateMachine.ChangeState(dropState, data);
	}

	public override void GoSlideState(object data)
	{
		stateMachine.ChangeState(slideState, data);
	}

	public override void GoMoveState(object data)
	{
		stateMachine.ChangeState(moveState, data);
	}

	public override void GoSwitchState(object data)
	{
		stateMachine.ChangeState(switchState, data);
	}

	/// <summary>
	/// A tile already being destroyed is not destroyed again.
	/// </summary>
	public override void GoDestroyState(object data)
	{
		if (!TestDestroyState())
		{
			stateMachine.ChangeState(destroyState, data);
		}
	}

	public override void GoKillState(object data)
	{
		if (!TestDestroyState())
		{
			stateMachine.ChangeState(killState, data);
		}
	}

	public override void GoDelayDestroyState(object data)
	{
		if (!TestDestroyState())
		{
			stateMachine.ChangeState(delayDestroyState, data);
		}
	}
}
