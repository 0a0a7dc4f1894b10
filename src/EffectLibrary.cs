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

	public void Resurrection(Vector3 position){ ShowEffect("Resurrection", position); }
	public void BeLightingedEffect(Vector3 position){ ShowEffect("BeLightingedEffect", position); }
	public void Fire(Vector3 position){ ShowEffect("Fire", position); }
	public void Frozen(Vector3 position){ ShowEffect("Frozen", position); }
	public void AngryMagic(Vector3 position){ ShowEffect("AngryMagic", position); }
	public void PoisonMagicEffect(Vector3 position){ ShowEffect("PoisonMagicEffect", position); }

	/// <summary>
	/// The actors' effects: the prefab Effect01/Prefab/&lt;name&gt; at the position, for a second.
	/// </summary>
	private void ShowEffect(string name, Vector3 position)
	{
		Transform effect = GameObjectUtil.InstantiateObject(GameObjectUtil.LoadGameObject("Effect01/Prefab/" + name));
		effect.position = position;
		Destroy(effect.gameObject, 1f);
	}
}
