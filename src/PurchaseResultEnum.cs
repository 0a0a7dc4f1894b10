/// <summary>
/// What a store answers for a purchase or a restore. FAILED comes first, so a result nobody filled
/// in reads as unpaid.
/// </summary>
public enum PurchaseResultEnum
{
	FAILED,
	PURCHASED
}
