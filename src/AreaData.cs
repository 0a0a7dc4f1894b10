/// <summary>
/// One map area from Config/AreaStars_Config: its code ("01" to "05"), its first and last level
/// numbers, and the stars or keys needed to open it.
/// </summary>
public class AreaData
{
	public string area = string.Empty;
	public int startLevel;
	public int endLevel;
	public int needStars;
	public int needKey;
}
