/// <summary>
/// The pairing of two special tiles swapped together.
/// </summary>
public enum DoubleSpecialEnum
{
	None,
	TwoSpecial,
	SpecialAndT,
	TwoT,
	TwoFive,
	SpecialAndFive,
	TAndFive
}
