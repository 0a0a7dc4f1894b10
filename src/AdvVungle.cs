/// <summary>
/// Vungle video, built with its Android and iOS keys.
/// </summary>
public class AdvVungle : AdvBase
{
	public AdvVungle(string androidKey, string iosKey)
	{
	}
}
