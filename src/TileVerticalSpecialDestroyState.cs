/// <summary>
/// A vertical stripe is destroyed and clears its column.
/// </summary>
public class TileVerticalSpecialDestroyState : TileDestroyState
{
	public TileVerticalSpecialDestroyState(TileBase owner) : base(owner)
	{
	}

	protected override void Fire()
	{
		TileStateData sweep = new TileStateData();
		sweep.sourceTile = tile;
		tile.DestructVertical(sweep);
	}
}
