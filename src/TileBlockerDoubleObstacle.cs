/// <summary>
/// A double obstacle: a blocker tile that stays on its cell.
/// </summary>
public class TileBlockerDoubleObstacle : TileNormal
{
	public TileBlockerDoubleObstacle(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		tileStationaryState = tileBlockerStationaryState = new TileBlockerStationaryState(this);
	}

	public override void GoDropState(object data)
	{
	}

	public override void GoSlideState(object data)
	{
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		SetTileElementType(TileTypeEnum.DoubleObstacle.ToString());
	}
}
