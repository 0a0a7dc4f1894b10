/// <summary>
/// Social platforms; the name is saved by ConfigDataCenter.
/// </summary>
public enum SocialPlatformEnum
{
	None,
	Facebook
}
