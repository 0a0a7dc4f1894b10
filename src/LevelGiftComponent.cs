using UnityEngine;

/// <summary>
/// The marker over a passed level whose gift package is not claimed yet.
/// </summary>
public class LevelGiftComponent : MonoBehaviour
{
	public string id;
}
