/// <summary>
/// InMobi, built with its key.
/// </summary>
public class AdvInMobi : AdvBase
{
	public AdvInMobi(string key)
	{
	}
}
