/// <summary>
/// Chartboost, built with its app key and secret.
/// </summary>
public class AdvChartboost : AdvBase
{
	public AdvChartboost(string key, string secret)
	{
	}
}
