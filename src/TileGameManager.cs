using UnityEngine;

/// <summary>
/// The game's persistent manager. These are the settings the login scene gives it: whether the
/// game talks to its server, whether Facebook signs in through the phone's SDK, whether local
/// data is wiped at login, and the level-count and unlocking settings ConfigContext reads.
/// </summary>
public class TileGameManager : MonoBehaviour
{
	public static TileGameManager Instance { get; private set; }

	public bool isConnectServer;
	public bool isFacebookOnPhone;
	public bool deleteLocalData;

	/// <summary>
	/// The number of levels this build ships; saved level data of another count is rebuilt.
	/// </summary>
	public int idCount;
	public int addVirtualLevel;
	public bool openAllLevels;
	public int levelCount;

	/// <summary>
	/// True while the next area waits to be opened.
	/// </summary>
	public bool lockingArea;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The level being played and the boosters picked for it.
	/// </summary>
	public string currentID = string.Empty;
	public System.Collections.Generic.List<ItemData> itemDataList = new System.Collections.Generic.List<ItemData>();
	public int playTimes;
	public bool isBackFromGame;
	public GameStateEnum gameStateEnum;

	/// <summary>
	/// The passed levels whose gift waits on the map; the one being claimed, and whether the map
	/// (not LevelInfoPanel) asked; the items the last claim gave.
	/// </summary>
	public System.Collections.Generic.List<string> giftLevelIds = new System.Collections.Generic.List<string>();
	public string curGiftLevelId;
	public bool sentToMap;
	public System.Collections.Generic.List<ItemProperty> levelgiftList = new System.Collections.Generic.List<ItemProperty>();

	/// <summary>
	/// Today's calendar gift was claimed in this session; one waits; its panel was opened.
	/// </summary>
	public bool hasGettedGift;

	/// <summary>
	/// The level being played.
	/// </summary>
	public LevelInfoData levelInfoData;

	/// <summary>
	/// True once the witch's last hit is on its way; the princess then takes no more hits.
	/// </summary>
	public bool enemyWillDie;
	public bool hasDailyGiftToGet;
	public bool openedDailyPanel;
}
