/// <summary>
/// A coloured tile that matches, falls and is destroyed as a plain tile does.
/// </summary>
public class TileTimeBomb : TileNormal
{
	public TileTimeBomb(Tile tile) : base(tile)
	{
	}
}
