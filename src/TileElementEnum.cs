/// <summary>
/// Tile colours (None = 0, then the six colours 1..6, which tiles spawn from) and the names of the
/// special tiles' sprites.
/// </summary>
public enum TileElementEnum
{
	None,
	TileFire,
	TileFlower,
	TileMashroom,
	TileSun,
	TileTree,
	TileWater,
	TileFireHorizontalSpecial,
	TileFlowerHorizontalSpecial,
	TileMashroomHorizontalSpecial,
	TileSunHorizontalSpecial,
	TileTreeHorizontalSpecial,
	TileWaterHorizontalSpecial,
	TileFireVerticalSpecial,
	TileFlowerVerticalSpecial,
	TileMashroomVerticalSpecial,
	TileSunVerticalSpecial,
	TileTreeVerticalSpecial,
	TileWaterVerticalSpecial,
	TileFireTSpecial,
	TileFlowerTSpecial,
	TileMashroomTSpecial,
	TileSunTSpecial,
	TileTreeTSpecial,
	TileWaterTSpecial,
	RainbowPotion
}
