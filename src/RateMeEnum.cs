/// <summary>
/// Rate prompts a game config can name.
/// </summary>
public enum RateMeEnum
{
	None,
	AppStore,
	GooglePlay,
	Universal
}
