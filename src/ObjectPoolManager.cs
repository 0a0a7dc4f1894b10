using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools of scene copies of a prefab. New makes the copies inactive; Spawn hands out an inactive
/// one (making more when all are out) and Unspawn takes it back by deactivating it.
/// </summary>
public static class ObjectPoolManager
{
	private static Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();

	public static void New(Transform prefab, int count)
	{
		if (prefab == null)
		{
			return;
		}
		List<GameObject> list = new List<GameObject>();
		_pools[prefab.gameObject] = list;
		for (int i = 0; i < count; i++)
		{
			list.Add(Create(prefab.gameObject));
		}
	}

	/// <summary>
	/// The pool's copies still in the scene; empty for a prefab with no pool (or null).
	/// </summary>
	public static List<GameObject> GetList(GameObject prefab)
	{
		List<GameObject> list;
		if (prefab == null || !_pools.TryGetValue(prefab, out list))
		{
			return new List<GameObject>();
		}
		list.RemoveAll(go => go == null);
		return list;
	}

	public static GameObject Spawn(GameObject prefab)
	{
		List<GameObject> list = GetList(prefab);
		if (!_pools.ContainsKey(prefab))
		{
			_pools[prefab] = list;
		}
		GameObject spawned = list.Find(go => !go.activeSelf);
		if (spawned == null)
		{
			spawned = Create(prefab);
			list.Add(spawned);
		}
		spawned.SetActive(true);
		return spawned;
	}

	public static void Unspawn(GameObject go)
	{
		if (go != null)
		{
			go.SetActive(false);
		}
	}

	private static GameObject Create(GameObject prefab)
	{
		bool active = prefab.activeSelf;
		prefab.SetActive(false);
		GameObject copy = (GameObject)Object.Instantiate(prefab);
		prefab.SetActive(active);
		copy.name = prefab.name;
		return copy;
	}
}
