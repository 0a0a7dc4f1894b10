/// <summary>
/// Device families a game config can name.
/// </summary>
public enum DeviceEnum
{
	None,
	IOS,
	Android
}
