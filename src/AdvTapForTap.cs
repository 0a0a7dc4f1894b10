/// <summary>
/// TapForTap, built with its key.
/// </summary>
public class AdvTapForTap : AdvBase
{
	public AdvTapForTap(string key)
	{
	}
}
