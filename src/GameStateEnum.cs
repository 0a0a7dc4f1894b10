/// <summary>
/// None lets the player move tiles; the Use…Item states make the next tap apply that item.
/// </summary>
public enum GameStateEnum
{
	None,
	CantMoveTiles,
	UseHammerItem,
	UseHorizontalMagicStickItem,
	UseVerticalMagicStickItem,
	UseCrossMagicStickItem,
	UseSwappingItem
}
