/// <summary>
/// Level target kinds. Saved as an int in levelTarget, so the order is data.
/// </summary>
public enum ConditionEnum
{
	Timed,
	Collect,
	Special,
	Moves,
	None
}
