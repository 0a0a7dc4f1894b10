/// <summary>
/// Whether the board takes moves; a dialog over a level sets CantMoveTiles.
/// </summary>
public enum GameStateEnum
{
	None,
	CantMoveTiles
}
