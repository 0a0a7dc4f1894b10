/// <summary>
/// Destroys the tile as a plain tile is destroyed.
/// </summary>
public class ColorStarDestroyState : TileDestroyState
{
	public ColorStarDestroyState(TileBase owner) : base(owner)
	{
	}
}
