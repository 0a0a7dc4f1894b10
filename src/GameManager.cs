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

	public struct SettingEnableStruct
	{
		public bool musicEnable;
		public bool soundEnable;
		public bool notifyEnable;
	}

	public SettingEnableStruct GetPlayerSetting()
	{
		SettingEnableStruct setting = new SettingEnableStruct();
		setting.musicEnable = PlayerPrefs.GetInt("MusicEnable", 1) == 1;
		setting.soundEnable = PlayerPrefs.GetInt("SoundEnable", 1) == 1;
		setting.notifyEnable = PlayerPrefs.GetInt("NotifyEnable", 1) == 1;
		return setting;
	}

	public void SavePlayerSetting(SettingEnableStruct setting)
	{
		PlayerPrefs.SetInt("MusicEnable", setting.musicEnable ? 1 : 0);
		PlayerPrefs.SetInt("SoundEnable", setting.soundEnable ? 1 : 0);
		PlayerPrefs.SetInt("NotifyEnable", setting.notifyEnable ? 1 : 0);
	}
}
