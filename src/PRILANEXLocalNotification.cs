/// <summary>
/// A handle on a scheduled local notification that carries a badge number.
/// </summary>
public class PRILANEXLocalNotification : BBFLocalNotification
{
	public int badge;
}
