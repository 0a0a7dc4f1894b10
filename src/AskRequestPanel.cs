/*
 * Open takes a string from info.data and picks the label key from it. Ask sends one app request,
 * "Ask:" plus that string, to every in-game friend. With no friends, or when the request reports
 * failure, it shows ShareFailed and turns clicks back on; on success it hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks the player's in-game friends for a life or a key (data "Life" or "Key") through the
/// social platform, then goes back to the panel it was opened over.
/// </summary>
public class AskRequestPanel : GameBasePanel
{
	public Transform _askButton;
	public Transform _closeButton;
	public TextMeshProController _desLabel;
	public ExceptionTran exceptionTran;

	private string _data;

	protected override void Awake()
	{
		base.Awake();
		UIEventListener.Get(_askButton.gameObject).onClick += OnClickEvent;
		// Drags on both buttons go to OnDragEvent as well as clicks.
		UIEventListener.Get(_askButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
	}

	protected override void EventButtonGroup(GameObject go)
	{
		if(go == null || !canClickOrDrag)
		{return;}
		if(_askButton.gameObject == go)
		{
			canClickOrDrag = false;
			AskHandle(go);
		}
		else if(_closeButton.gameObject == go)
		{
			canClickOrDrag = false;
			CloseHandle(go);
		}
	}

	public override void Open(WindowInfo info)
	{
		base.Open(info);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		// Data that is not a string gives null, which leaves the label key ending in "Ask" and the
		// request text "Ask:".
		_data = info.data as string;
		_desLabel.text = Language.Get("AskRequestPanel.Label.Ask" + _data);
	}

	private void AskHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		List<string> friends = SocialPlatformManager.GetInstance().GetInGameFriendsIds();
		if(friends == null || friends.Count <= 0)
		{
			PlayException(exceptionTran, ExceptionEnum.ShareFailed);
			canClickOrDrag = true;
			return;
		}
		// The answer comes through this callback, so clicks stay off until it reports.
		SocialPlatformManager.GetInstance().SendAppRequest(friends, "Ask:" + _data, delegate(bool suc) {
			if(!suc)
			{
				PlayException(exceptionTran, ExceptionEnum.ShareFailed);
				canClickOrDrag = true;
				return;
			}
			PanelController.HidePanel(UIPanelEnum.AskRequestPanel);
		});
	}

	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		PanelController.HidePanel(UIPanelEnum.AskRequestPanel);
	}
}
