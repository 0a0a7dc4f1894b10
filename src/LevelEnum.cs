/// <summary>
/// Level kinds. Saved as an int, so the order is data.
/// </summary>
public enum LevelEnum
{
	Battle,
	NoBattle
}
