/// <summary>
/// A vertical stripe: a tile of its colour that clears its column when destroyed.
/// </summary>
public class TileVerticalSpecial : TileNormal
{
	public TileVerticalSpecial(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		destroyState = verticalSpecialDestroyState = new TileVerticalSpecialDestroyState(this);
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		if (elementType != TileElementEnum.None)
		{
			SetTileElementType(elementType.ToString() + "VerticalSpecial");
		}
	}
}
