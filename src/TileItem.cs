/// <summary>
/// A drop item: it falls and switches places like a tile, shows its item's sprite and is never
/// matched.
/// </summary>
public class TileItem : TileNormal
{
	public TileItem(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		tileStationaryState = tileItemStationaryState = new TileItemStationaryState(this);
		moveState = tileItemMoveState = new TileItemMoveState(this);
		switchState = tileItemSwitchState = new TileItemSwitchState(this);
		destroyState = tileItemDestroyState = new TileItemDestroyState(this);
	}

	public override void Update()
	{
		Refresh();
	}

	public override void Refresh()
	{
		SetTileElementType(_tile.itemType.ToString());
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		Refresh();
	}
}
