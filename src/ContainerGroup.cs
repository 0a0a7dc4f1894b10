using UnityEngine;

/// <summary>
/// container group.
/// </summary>
public class ContainerGroup : MonoBehaviour
{
	
}
