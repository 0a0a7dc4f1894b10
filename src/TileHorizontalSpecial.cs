/// <summary>
/// A horizontal stripe: a tile of its colour that clears its row when destroyed.
/// </summary>
public class TileHorizontalSpecial : TileNormal
{
	public TileHorizontalSpecial(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		destroyState = horizontalSpecialDestroyState = new TileHorizontalSpecialDestroyState(this);
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		if (elementType != TileElementEnum.None)
		{
			SetTileElementType(elementType.ToString() + "HorizontalSpecial");
		}
	}
}
