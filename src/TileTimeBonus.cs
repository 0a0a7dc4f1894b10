/// <summary>
/// A coloured tile that matches, falls and is destroyed as a plain tile does.
/// </summary>
public class TileTimeBonus : TileNormal
{
	public TileTimeBonus(Tile tile) : base(tile)
	{
	}
}
