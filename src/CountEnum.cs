/// <summary>
/// What a level counts down. Saved as an int, so the order is data.
/// </summary>
public enum CountEnum
{
	None,
	Moves,
	Times
}
