/// <summary>
/// The rainbow tile is destroyed and clears every tile of one colour: the colour of the tile it
/// was swapped with (data.sourceTile), or, when something else destroyed it, a colour on the board.
/// </summary>
public class TileFiveDestroyState : TileDestroyState
{
	public TileFiveDestroyState(TileBase owner) : base(owner)
	{
	}

	protected override void Fire()
	{
		TileStateData sweep = new TileStateData();
		sweep.sourceTile = data.sourceTile;
		if (sweep.sourceTile == null || sweep.sourceTile.tileElementType == TileElementEnum.None)
		{
			sweep.sourceTile = TileMerge.AnyColouredTile();
		}
		if (sweep.sourceTile != null)
		{
			tile.DestructFive(sweep);
		}
	}
}
