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
		GameConfigManager.Instance.localVersion = GameConfigManager.Instance.configData.version;
		yield return null;
		// A game that talks to its server takes the server's config (toggles, payment, version).
		if(TileGameManager.Instance.isConnectServer)
		{
			bool answered = false;
			ConfigDataCenter.GetInstance().GetCurrentRemoteGameConfig(delegate(string info) {
				if(!string.IsNullOrEmpty(info))
				{
					GameConfigManager.Instance.remoteConfigData = ConfigDataCenter.GetInstance().GetConfigDataByInfo(info);
					GameConfigManager.Instance.configData = GameConfigManager.Instance.remoteConfigData;
				}
				answered = true;
			});
			while(!answered)
			{
				yield return null;
			}
		}
		if(OnGameStartEvent != null)
		{
			OnGameStartEvent();
		}
	}
	/// <summary>
	/// The player's settings: music, sound effects and local notifications, all on at first.
	/// </summary>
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

	/// <summary>
	/// Runs just before the game quits: the account's place on the map and its open areas, which
	/// change only in memory while it plays, are saved.
	/// </summary>
	public void OnApplicationQuiting()
	{
		string account = ConnectionManager.Instance.Account;
		string file = FileEnum.PlayerInfo.ToString();
		LevelData data = ConfigContext.Instance.gameLevelData;
		EasySaveManager.SaveString(data.curPlayID, account, file, "CurPlayID");
		EasySaveManager.SaveString(data.oldPassedID, account, file, "OldPassedID");
		EasySaveManager.SaveString(data.newID, account, file, "NewID");
		EasySaveManager.SaveInt(data.areaOne, account, file, "AreaOne");
		EasySaveManager.SaveInt(data.areaTwo, account, file, "AreaTwo");
		EasySaveManager.SaveInt(data.areaThree, account, file, "AreaThree");
		EasySaveManager.SaveInt(data.areaFour, account, file, "AreaFour");
		EasySaveManager.SaveInt(data.areaFive, account, file, "AreaFive");
	}

	// The engine's quit message: once a player's progress is loaded, it is saved as above.
	void OnApplicationQuit()
	{
		if(ConfigContext.Instance.gameLevelData.curPlayID != string.Empty)
		{
			OnApplicationQuiting();
		}
	}
}
