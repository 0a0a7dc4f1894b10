/// <summary>
/// Takes the player's swipe as a plain tile does.
/// </summary>
public class TileFiveMoveState : TileMoveState
{
	public TileFiveMoveState(TileBase owner) : base(owner)
	{
	}
}
