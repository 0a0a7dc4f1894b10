/// <summary>
/// Collectables, combos and tile colours. The ints are data in Level_Config and the saved levels, so the order must not change.
/// </summary>
public enum ItemTypeEnum
{
	None,
	MatchTwoSpecial,
	MatchSpecialAndT,
	MatchTAndFive,
	MatchSpecialAndFive,
	MatchTwoT,
	MatchTwoFive,
	Meteor,
	Ice,
	Stone,
	Cake,
	FryingPan,
	Heart,
	Apple,
	Carrot,
	TileFire,
	TileWater,
	TileTree,
	TileSun,
	TileFlower,
	TileMashroom
}
