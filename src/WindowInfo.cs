/// <summary>
/// What a panel is opened with. parentPanel names the panel it was opened from; BasePanel means
/// none.
/// </summary>
public class WindowInfo
{
	public UIPanelEnum parentPanel = UIPanelEnum.BasePanel;
}
