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

	/// <summary>
	/// The level last chosen or played, and whether the map opens as after a fresh start of it
	/// or a return from it.
	/// </summary>
	public string currentID = "001";
	public bool isNewStart;
	public bool isBackFromGame;
	public int playTimes;
	public GameStateEnum gameStateEnum;

	/// <summary>
	/// Map taps: a map button was just tapped; the player has tapped the map once.
	/// </summary>
	public bool hasClickedMapButton;
	public bool hasClickedPlayerButton;

	/// <summary>
	/// The daily gift: its panel was opened, a gift waits to be claimed.
	/// </summary>
	public bool openedDailyPanel;
	public bool hasDailyGiftToGet;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The passed levels whose gift waits on the map; the one being claimed, and whether the map
	/// (not LevelInfoPanel) asked; the items the last claim gave.
	/// </summary>
	public System.Collections.Generic.List<string> giftLevelIds = new System.Collections.Generic.List<string>();
	public string curGiftLevelId;
	public bool sentToMap;
	public System.Collections.Generic.List<ItemProperty> levelgiftList = new System.Collections.Generic.List<ItemProperty>();

	/// <summary>
	/// Today's calendar gift was claimed in this session.
	/// </summary>
	public bool hasGettedGift;
}
