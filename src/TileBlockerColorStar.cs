/// <summary>
/// A colour star: a blocker tile of one colour that stays on its cell.
/// </summary>
public class TileBlockerColorStar : TileNormal
{
	public TileBlockerColorStar(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		tileStationaryState = tileBlockerStationaryState = new TileBlockerStationaryState(this);
		destroyState = colorStarDestroyState = new ColorStarDestroyState(this);
	}

	public override void GoDropState(object data)
	{
	}

	public override void GoSlideState(object data)
	{
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		SetTileElementType(_tile.TileToBlockerType(elementType).ToString());
	}

	/// <summary>
	/// The star keeps its star's sprite when the tile is given its colour's item.
	/// </summary>
	protected override void SetTileItemType(ItemTypeEnum itemType)
	{
		SetTileElementType(_tile.tileElementType);
	}
}
