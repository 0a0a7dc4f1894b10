/// <summary>
/// A T tile: a tile of its colour that clears the cells around it when destroyed.
/// </summary>
public class TileT : TileNormal
{
	public TileT(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		destroyState = tileTDestroyState = new TileTDestroyState(this);
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		if (elementType != TileElementEnum.None)
		{
			SetTileElementType(elementType.ToString() + "TSpecial");
		}
	}
}
