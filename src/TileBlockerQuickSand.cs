/// <summary>
/// Quicksand: a blocker tile that stays on its cell.
/// </summary>
public class TileBlockerQuickSand : TileNormal
{
	public TileBlockerQuickSand(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		// Base states first; then the stationary slot and its own field share one quicksand state.
		tileStationaryState = quickSandStationaryState = new QuickSandStationaryState(this);
		destroyState = quickSandDestroyState = new QuickSandDestroyState(this);
	}

	/// <summary>
	/// Empty: a drop request leaves quicksand on its cell, as a slide request does.
	/// </summary>
	public override void GoDropState(object data)
	{
	}

	public override void GoSlideState(object data)
	{
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		// Any colour given maps to the QuickSand sprite name.
		SetTileElementType(TileTypeEnum.QuickSand.ToString());
	}
}
