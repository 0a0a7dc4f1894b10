using UnityEngine;

/// <summary>
/// Judges the level being played.
/// </summary>
public class ConditionManager : MonoBehaviour
{
	private static ConditionManager _instance;

	public static ConditionManager Instance
	{
		get
		{
			if(_instance == null){
				GameObject go = new GameObject("ConditionManager");
				DontDestroyOnLoad(go);
				go.AddComponent<ConditionManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// True while an in-level item offer is open.
	/// </summary>
	public bool inUsingItem;

	public bool isGameOver;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Ends the level at once with the given result.
	/// </summary>
	public void EndGameDirectly(bool win)
	{
		isGameOver = true;
	}
}
