using UnityEngine;

/// <summary>
/// The level's settings in the level scene: its type.
/// </summary>
public class ConditionConfig : MonoBehaviour
{
	public static ConditionConfig Instance;

	public LevelEnum levelType;

	void Awake()
	{
		Instance = this;
	}
}
