/// <summary>
/// A local notification that was scheduled: when it fires, in seconds from scheduling, and what
/// it says.
/// </summary>
public class BBFLocalNotification
{
	public int secondsFromNow;
	public string title;
	public string body;
}
