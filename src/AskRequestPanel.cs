using UnityEngine;

/// <summary>
/// Asks Facebook friends for a life or a key (info.data is "Life" or "Key").
/// </summary>
public class AskRequestPanel : GameBasePanel
{
	public Transform _closeButton;
	public TextMeshProController _desLabel;

	protected override void Awake()
	{
		base.Awake();
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
	}

	public override void Open(WindowInfo info)
	{
		base.Open(info);
		_desLabel.text = Language.Get("AskRequestPanel.Label.Ask" + info.data);
	}

	protected override void EventButtonGroup(GameObject go)
	{
		if(_closeButton.gameObject == go){
			PanelController.HidePanel(UIPanelEnum.AskRequestPanel);
		}
	}
}
