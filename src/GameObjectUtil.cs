using UnityEngine;

/// <summary>
/// Loads prefabs from Resources, instantiates them and finds scene objects by type.
/// </summary>
public static class GameObjectUtil
{
	/// <summary>
	/// The prefab at resPath, not instantiated; null when there is none.
	/// </summary>
	public static Transform LoadGameObject(string resPath)
	{
		GameObject prefab = Resources.Load(resPath) as GameObject;
		return prefab == null ? null : prefab.transform;
	}

	public static Transform InstantiateObject(Transform prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab.gameObject);
		return go.transform;
	}

	/// <summary>
	/// The first active object of type T in the scene, or null.
	/// </summary>
	public static T FindObjectByType<T>() where T : Object
	{
		return Object.FindObjectOfType(typeof(T)) as T;
	}

	public static T[] FindObjectsByType<T>() where T : Object
	{
		return Object.FindObjectsOfType<T>();
	}

	/// <summary>
	/// The active object carrying that tag (the enum name), or null.
	/// </summary>
	public static Transform FindTransformWithTag(GameTagEnum tag)
	{
		GameObject go = GameObject.FindGameObjectWithTag(tag.ToString());
		return go == null ? null : go.transform;
	}
}
