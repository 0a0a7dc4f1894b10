/// <summary>
/// A local notification back end that a game config names.
/// </summary>
public abstract class NotifyBase
{
}
