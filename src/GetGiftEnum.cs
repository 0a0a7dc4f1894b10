/// <summary>
/// A calendar day's gift: none yet, claimed (hasGift), or ready to claim (getGift).
/// </summary>
public enum GetGiftEnum
{
	none,
	hasGift,
	getGift
}
