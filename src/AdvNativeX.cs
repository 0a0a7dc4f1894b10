/// <summary>
/// NativeX, built with a key pair.
/// </summary>
public class AdvNativeX : AdvBase
{
	public AdvNativeX(string key, string secret)
	{
	}
}
