/// <summary>
/// App stores a game config can name.
/// </summary>
public enum StoreEnum
{
	None,
	AppStore,
	MacStore,
	UnibillStore,
	GooglePlayStore,
	TestStore,
	KYStore,
	YYStore,
	UUStore
}
