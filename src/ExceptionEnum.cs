/// <summary>
/// Toast messages shown by ExceptionTran; each name is also its Language key suffix.
/// </summary>
public enum ExceptionEnum
{
	ShareFailed,
	NeedNetwork,
	BuySuccess,
	BuyFailed,
	FullEnergy,
	TimeOut,
	RestoreSuccess,
	RestoreFailed
}
