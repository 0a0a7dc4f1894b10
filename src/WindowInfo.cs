/// <summary>
/// What a panel is opened with. parentPanel names the panel it was opened from; BasePanel means
/// none.
/// </summary>
public class WindowInfo
{
	public UIPanelEnum parentPanel = UIPanelEnum.BasePanel;
	/// <summary>
	/// The panel the shop flow started from, carried through the shop and its confirmations.
	/// </summary>
	public UIPanelEnum discernPanel;
	/// <summary>
	/// A level id ("007"), or the first level id of an area.
	/// </summary>
	public string id;
	public ShopTypeEnum shopTypeEnum;
	public ItemType itemType;
	public string coinId;
	/// <summary>
	/// The map panel, for the message panel.
	/// </summary>
	public object obj;
	/// <summary>
	/// What AskRequestPanel asks for: "Life" or "Key".
	/// </summary>
	public object data;
	public CloudLock cloudLock;
	/// <summary>
	/// A level's result for the win and lose panels.
	/// </summary>
	public int score;
	public int raisedScore;
	public int stars;
	public bool isNewHighScore;
	public LevelInfoData levelInfoData;
	public WinConditionData winConditionData;
}
