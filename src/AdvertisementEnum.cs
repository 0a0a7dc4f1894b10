/// <summary>
/// Ad networks a game config can name for each ad slot.
/// </summary>
public enum AdvertisementEnum
{
	None,
	Chartboost,
	AdMob,
	TapJoy,
	Vungle,
	TapForTap,
	Inmobi,
	NativeX
}
