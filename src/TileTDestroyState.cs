/// <summary>
/// A T tile is destroyed and clears the eight cells around it.
/// </summary>
public class TileTDestroyState : TileDestroyState
{
	public TileTDestroyState(TileBase owner) : base(owner)
	{
	}

	protected override void Fire()
	{
		TileStateData sweep = new TileStateData();
		sweep.sourceTile = tile;
		tile.DestructT(sweep);
	}
}
