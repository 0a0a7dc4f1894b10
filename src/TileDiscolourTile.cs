/// <summary>
/// A coloured tile that matches, falls and is destroyed as a plain tile does.
/// </summary>
public class TileDiscolourTile : TileNormal
{
	public TileDiscolourTile(Tile tile) : base(tile)
	{
	}
}
