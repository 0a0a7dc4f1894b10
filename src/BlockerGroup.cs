using UnityEngine;

/// <summary>
/// blocker group.
/// </summary>
public class BlockerGroup : MonoBehaviour
{
	
}
