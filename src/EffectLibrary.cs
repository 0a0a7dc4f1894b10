/*
 * Spawns short-lived visual effects at world positions through one shared instance. Actor effects
 * and the flicker and star-shine effects instantiate prefabs loaded by path, while board effects
 * only create an empty, named object; each is destroyed one second after it appears.
 */
using UnityEngine;

/// <summary>
/// Spawns the scene's short-lived effects. Each effect removes itself after a second.
/// </summary>
public class EffectLibrary : MonoBehaviour
{
	/// <summary>
	/// Made on first use when none exists; an instance placed in the scene takes over when it
	/// wakes, since Awake overwrites the field.
	/// </summary>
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
		// The object is returned so the caller can move or parent it, but it is destroyed after a
		// second whatever the caller does.
		Transform effect = GameObjectUtil.InstantiateObject(GameObjectUtil.LoadGameObject("Effect01/Prefab/UIFx/FlickerEffect"));
		effect.position = position;
		Destroy(effect.gameObject, 1f);
		return effect.gameObject;
	}

	/// <summary>
	/// Each of these only passes a prefab name under Effect01/Prefab to ShowEffect.
	/// </summary>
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

	/// <summary>
	/// The board's effects: each shows for a second where it is played, under its own name.
	/// </summary>
	private GameObject Play(string effectName, Vector3 position)
	{
		// The object has no components here, only its name and position; the wrappers below
		// discard the returned object.
		GameObject go = new GameObject(effectName);
		go.transform.position = position;
		Destroy(go, 1f);
		return go;
	}

	public void Cage(Vector3 position) { Play("Cage", position); }
	public void CrackIce(Vector3 position) { Play("CrackIce", position); }
	public void CrackStone(Vector3 position) { Play("CrackStone", position); }
	public void PlayHorizontalEffect(Vector3 position) { Play("PlayHorizontalEffect", position); }
	public void PlayVerticalEffect(Vector3 position) { Play("PlayVerticalEffect", position); }
	public void PlaySpecialParticleH(Vector3 position) { Play("PlaySpecialParticleH", position); }
	public void PlaySpecialParticleV(Vector3 position) { Play("PlaySpecialParticleV", position); }
	public void PlaySpecialT(Vector3 position) { Play("PlaySpecialT", position); }
	public void PlaySpecialDoubleT(Vector3 position) { Play("PlaySpecialDoubleT", position); }
	public void PlayTileDestroy(Vector3 position) { Play("PlayTileDestroy", position); }
	public void ShowRemindEffect(Vector3 position) { Play("ShowRemindEffect", position); }
	public void PlayFiveRotate(Vector3 position, int count) { Play("PlayFiveRotate", position); }
	public void PlayFive2(Vector3 from, Vector3 to) { Play("PlayFive2", to); }

	public GameObject ShowStarShineEffect(Vector3 position)
	{
		// Works like the flicker effect, with the StarShineEffect prefab.
		Transform effect = GameObjectUtil.InstantiateObject(GameObjectUtil.LoadGameObject("Effect01/Prefab/UIFx/StarShineEffect"));
		effect.position = position;
		Destroy(effect.gameObject, 1f);
		return effect.gameObject;
	}
}
