/// <summary>
/// How the player signed in; None until a login starts.
/// </summary>
public enum LoginTypeEnum
{
	None,
	Tourist,
	Facebook
}
