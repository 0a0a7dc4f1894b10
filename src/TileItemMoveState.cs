/// <summary>
/// Takes the player's swipe as a plain tile does.
/// </summary>
public class TileItemMoveState : TileMoveState
{
	public TileItemMoveState(TileBase owner) : base(owner)
	{
	}
}
