using UnityEngine;

/// <summary>
/// Decides the level's end; isGameOver is true once it is decided.
/// </summary>
public class ConditionManager : MonoBehaviour
{
	public static ConditionManager Instance;

	public bool isGameOver;

	void Awake()
	{
		Instance = this;
	}
}
