/// <summary>
/// Judges the level being played.
/// </summary>
public class ConditionManager
{
	private static ConditionManager _instance;

	public static ConditionManager Instance
	{
		get
		{
			if(_instance == null){
				_instance = new ConditionManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// True while an in-level item offer is open.
	/// </summary>
	public bool inUsingItem;

	public bool isGameOver;

	/// <summary>
	/// Ends the level at once with the given result.
	/// </summary>
	public void EndGameDirectly(bool win)
	{
		isGameOver = true;
	}
}
