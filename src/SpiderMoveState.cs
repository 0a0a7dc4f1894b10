/// <summary>
/// Takes the player's swipe as a plain tile does.
/// </summary>
public class SpiderMoveState : TileMoveState
{
	public SpiderMoveState(TileBase owner) : base(owner)
	{
	}
}
