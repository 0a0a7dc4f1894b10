/// <summary>
/// The rainbow tile (made by five in a line): it has no colour; swapped with a tile it clears
/// every tile of that tile's colour.
/// </summary>
public class TileFiveSpecial : TileNormal
{
	public TileFiveSpecial(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		moveState = tileFiveMoveState = new TileFiveMoveState(this);
		switchState = tileFiveSwitchState = new TileFiveSwitchState(this);
		destroyState = tileFiveDestroyState = new TileFiveDestroyState(this);
	}

	public override void Update()
	{
		SetTileElementType(TileElementEnum.RainbowPotion.ToString());
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		SetTileElementType(TileElementEnum.RainbowPotion.ToString());
	}
}
