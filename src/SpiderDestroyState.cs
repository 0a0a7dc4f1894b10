/// <summary>
/// Destroys the tile as a plain tile is destroyed.
/// </summary>
public class SpiderDestroyState : TileDestroyState
{
	public SpiderDestroyState(TileBase owner) : base(owner)
	{
	}
}
