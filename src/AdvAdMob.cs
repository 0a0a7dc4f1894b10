/// <summary>
/// AdMob, built with its unit key and the slot it serves: 0 interstitial, 1 banner, 2 app wall.
/// </summary>
public class AdvAdMob : AdvBase
{
	public AdvAdMob(string key, int slot)
	{
	}
}
