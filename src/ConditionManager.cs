using UnityEngine;

/// <summary>
/// Decides the level's end; isGameOver is true once it is decided. One is made on first use and
/// lives for the whole game, unless a scene brings its own.
/// </summary>
public class ConditionManager : MonoBehaviour
{
	private static ConditionManager _instance;

	public static ConditionManager Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject go = new GameObject("ConditionManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ConditionManager>();
			}
			return _instance;
		}
	}

	public bool isGameOver;

	/// <summary>
	/// True while an in-level item offer is open.
	/// </summary>
	public bool inUsingItem;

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
