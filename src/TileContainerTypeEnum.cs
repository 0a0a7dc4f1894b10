/// <summary>
/// A board cell: Normal holds tiles, Solid is a hole, Ceiling is above the board, Spawner holds a column's spawner.
/// </summary>
public enum TileContainerTypeEnum
{
	Normal,
	Solid,
	Ceiling,
	Spawner
}
