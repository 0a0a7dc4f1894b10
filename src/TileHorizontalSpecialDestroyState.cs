/// <summary>
/// A horizontal stripe is destroyed and clears its row.
/// </summary>
public class TileHorizontalSpecialDestroyState : TileDestroyState
{
	public TileHorizontalSpecialDestroyState(TileBase owner) : base(owner)
	{
	}

	protected override void Fire()
	{
		TileStateData sweep = new TileStateData();
		sweep.sourceTile = tile;
		tile.DestructHorizontal(sweep);
	}
}
