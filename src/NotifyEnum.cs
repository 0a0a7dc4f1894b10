/// <summary>
/// Local notification back ends a game config can name.
/// </summary>
public enum NotifyEnum
{
	None,
	IOSNotify,
	AndroisNotify
}
