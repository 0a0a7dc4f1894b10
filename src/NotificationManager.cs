using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Schedules and cancels the phone's local notifications. This build has no phone notification
/// service, so it keeps the scheduled ones in a list and logs what it is asked.
/// </summary>
public class NotificationManager
{
	private static NotificationManager _instance;

	public static NotificationManager GetInstance()
	{
		if(_instance == null){
			_instance = new NotificationManager();
		}
		return _instance;
	}

	private List<BBFLocalNotification> _scheduled = new List<BBFLocalNotification>();

	public BBFLocalNotification CreateAndScheduleNotification(int secondsFromNow, string title, string body, bool sound)
	{
		BBFLocalNotification notify = new BBFLocalNotification();
		notify.secondsFromNow = secondsFromNow;
		notify.title = title;
		notify.body = body;
		_scheduled.Add(notify);
		Debug.Log("Notification in " + secondsFromNow + "s: " + title);
		return notify;
	}

	public PRILANEXLocalNotification CreateAndScheduleNotification(int secondsFromNow, string title, string body, bool sound, int badge)
	{
		PRILANEXLocalNotification notify = new PRILANEXLocalNotification();
		notify.secondsFromNow = secondsFromNow;
		notify.title = title;
		notify.body = body;
		notify.badge = badge;
		_scheduled.Add(notify);
		Debug.Log("Notification in " + secondsFromNow + "s: " + title);
		return notify;
	}

	public void CancelNotification(BBFLocalNotification notify)
	{
		_scheduled.Remove(notify);
	}

	public void CancelAllNotifications()
	{
		_scheduled.Clear();
	}
}
