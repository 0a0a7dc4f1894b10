/// <summary>
/// What a panel is opened with. parentPanel names the panel it was opened from; BasePanel means
/// none.
/// </summary>
public class WindowInfo
{
	public UIPanelEnum parentPanel = UIPanelEnum.BasePanel;

	/// <summary>
	/// A level id ("007"), or the first level id of an area.
	/// </summary>
	public string id;
	public ShopTypeEnum shopTypeEnum;

	/// <summary>
	/// The map panel, for the message panel.
	/// </summary>
	public object obj;

	/// <summary>
	/// What friends are asked for: "Life" or "Key".
	/// </summary>
	public object data;
	public CloudLock cloudLock;
}
