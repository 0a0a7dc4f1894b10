using UnityEngine;

/// <summary>
/// Sends a UI message to every open panel: the panel's method named like the message runs, with
/// arg when it takes one. Panels without that method ignore it.
/// </summary>
public static class NotifyUtil
{
	public static void SendNotifyToUI(UIMessageEnum msg, object arg = null)
	{
		foreach(GameBasePanel panel in GameObjectUtil.FindObjectsByType<GameBasePanel>())
		{
			panel.gameObject.SendMessage(msg.ToString(), arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
