/// <summary>
/// One player's state of one level, saved per account as "1"/"0" flags and numbers.
/// </summary>
public class PlayerLevelData
{
	public string id = string.Empty;
	public bool locked;
	public bool visiable;
	public bool passed;
	public int star;
	public int highScore;
}
