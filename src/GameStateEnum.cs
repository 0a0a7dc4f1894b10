/// <summary>
/// What the board accepts: None is normal play; CantMoveTiles holds it while a panel is over it.
/// </summary>
public enum GameStateEnum
{
	None,
	CantMoveTiles
}
