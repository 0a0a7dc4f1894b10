/// <summary>
/// The tile is off the board (back in the pool): it does nothing.
/// </summary>
public class TileEmptyState : TileBaseState
{
	public TileEmptyState(TileBase owner) : base(owner)
	{
	}
}
