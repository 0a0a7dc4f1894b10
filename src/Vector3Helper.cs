/*
 * Returns a new vector with only z replaced.
 */
using UnityEngine;

public static class Vector3Helper
{
	public static Vector3 ModifyZ(Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}
}
