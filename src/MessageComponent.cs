using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A friend's request in the mail list, "Verb:Kind" with Kind Life or Key. Accepting a sent life
/// takes it; accepting an ask sends one back. The request is then deleted, which credits a sent
/// key (ConnectionCenter.DeleteAppRequest).
/// </summary>
public class MessageComponent : MonoBehaviour
{
	public MessagePanel mPanel;
	public UILabel _messageLabel;
	public Transform _acceptButton;

	private string _requestId;
	private string _verb;
	private string _kind;
	private string _from;

	void Awake()
	{
		UIEventListener.Get(_acceptButton.gameObject).onClick += AcceptHandle;
	}

	public void SetMessage(Dictionary<string, object> appRequest)
	{
		object obj;
		_requestId = appRequest.TryGetValue("id", out obj) ? obj as string : null;
		Dictionary<string, object> from = appRequest.TryGetValue("from", out obj) ? obj as Dictionary<string, object> : null;
		_from = from != null ? from["id"] as string : "";
		string name = from != null ? from["name"] as string : "";
		string[] data = (appRequest["data"] as string).Split(':');
		_verb = data[0];
		_kind = data[1];
		_messageLabel.text = Language.Get("MessageComponent.Label." + _verb + _kind, name);
	}

	private void AcceptHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		UIEventListener.Get(_acceptButton.gameObject).onClick -= AcceptHandle;
		if(_verb == "Send" && _kind == "Life")
		{
			GameManager.Instance().EnergySystem.AddEnergy(1);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateLivesLabel);
		}
		else if(_verb == "Ask")
		{
			List<string> to = new List<string>();
			to.Add(_from);
			SocialPlatformManager.GetInstance().SendAppRequest(to, "Send:" + _kind, delegate(bool sent) {});
		}

		List<string> ids = new List<string>();
		ids.Add(_requestId);
		ConnectionCenter.GetInstance().DeleteAppRequest(ids, 5f, 10f, delegate(bool deleted) {});
		mPanel.DeleteMessage(this);
	}
}
