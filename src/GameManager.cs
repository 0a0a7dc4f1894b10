using UnityEngine;
using System.Collections;

/// <summary>
/// The persistent game manager: it reads the local game config at start and then raises
/// OnGameStartEvent, and it holds the account's items and lives.
/// </summary>
public class GameManager : MonoBehaviour
{
	private static GameManager _instance;

	public static GameManager Instance()
	{
		return _instance;
	}

	/// <summary>
	/// Raised once the game config is in; the login panel waits for it.
	/// </summary>
	public event System.Action OnGameStartEvent;

	private ItemSystem _itemSystem = new ItemSystem();
	private EnergySystem _energySystem = new EnergySystem();

	public ItemSystem ItemSystem
	{
		get { return _itemSystem; }
	}

	public EnergySystem EnergySystem
	{
		get { return _energySystem; }
	}

	void Awake()
	{
		_instance = this;
	}

	void Update()
	{
		_energySystem.UpdateEnergy(Time.deltaTime);
	}

	// The event goes out a frame after the scene's start, once its panels have started and
	// subscribed.
	IEnumerator Start()
	{
		GameConfigManager.Instance.configData = ConfigDataCenter.GetInstance().GetCurrentLocalGameConfigData();
		yield return null;
		if(OnGameStartEvent != null)
		{
			OnGameStartEvent();
		}
	}
}
