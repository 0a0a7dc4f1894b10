using UnityEngine;

/// <summary>
/// Spawns the scene's short-lived effects. Each effect removes itself after a second.
/// </summary>
public class EffectLibrary : MonoBehaviour
{
	private static EffectLibrary _instance;

	public static EffectLibrary GetInstance()
	{
		if(_instance == null)
		{
			_instance = new GameObject("EffectLibrary").AddComponent<EffectLibrary>();
		}
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	public GameObject ShowFlickerEffect(Vector3 position)
	{
		Transform effect = GameObjectUtil.InstantiateObject(GameObjectUtil.LoadGameObject("Effect01/Prefab/UIFx/FlickerEffect"));
		effect.position = position;
		Destroy(effect.gameObject, 1f);
		return effect.gameObject;
	}
}
