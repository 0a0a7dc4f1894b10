/// <summary>
/// Tile kinds. Serialized with the tiles, and a level layout names them, so the order is data.
/// </summary>
public enum TileTypeEnum
{
	None,
	Normal,
	Spawner,
	SpiderWeb,
	ColorStar,
	QuickSand,
	Super,
	MatchFive,
	MatchT,
	SpecialHorizon,
	SpecialVertical,
	Item,
	DoubleObstacle,
	DiscolourTile,
	TimeBonus,
	TimeBomb
}
