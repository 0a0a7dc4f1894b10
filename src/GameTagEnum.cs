/// <summary>
/// Engine tags; the names are the tag names.
/// </summary>
public enum GameTagEnum
{
	GameManager
}
