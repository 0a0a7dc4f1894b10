/// <summary>
/// TapJoy, built with a key pair.
/// </summary>
public class AdvTapJoy : AdvBase
{
	public AdvTapJoy(string key, string secret)
	{
	}
}
