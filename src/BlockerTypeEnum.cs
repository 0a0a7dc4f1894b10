/// <summary>
/// Blocker kinds; the names are the blockers' sprite names.
/// </summary>
public enum BlockerTypeEnum
{
	Ice,
	HeavyIce,
	CrackedStone,
	Stone,
	Cage,
	SpecialStone,
	EvilEye,
	ColorStar,
	SpiderWeb,
	QuickSand
}
