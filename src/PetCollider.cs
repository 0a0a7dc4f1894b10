using UnityEngine;

/// <summary>
/// The Princess touch check matches the hit object's name, not this component, so renaming the
/// object stops touches registering.
/// </summary>
public class PetCollider : MonoBehaviour 
{


	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
