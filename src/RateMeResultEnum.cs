/// <summary>
/// The player's answer to the rate prompt.
/// </summary>
public enum RateMeResultEnum
{
	RATED,
	REMIND,
	DECLINED
}
