/// <summary>
/// Destroys the tile as a plain tile is destroyed.
/// </summary>
public class TileItemDestroyState : TileDestroyState
{
	public TileItemDestroyState(TileBase owner) : base(owner)
	{
	}
}
