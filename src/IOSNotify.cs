/// <summary>
/// The iOS local notification back end.
/// </summary>
public class IOSNotify : NotifyBase
{
}
