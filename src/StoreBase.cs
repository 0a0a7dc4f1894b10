using System;

/// <summary>
/// An app store that a game config names for purchases. Each asks the platform's billing service
/// and answers with a PurchaseResultData for the product, or a RestoredItem with the products
/// bought before.
/// </summary>
public abstract class StoreBase
{
	public virtual void PurchaseItem(string productId, Action<PurchaseResultData> callback)
	{
		Billing.Purchase(productId, delegate(bool paid) {
			PurchaseResultData result = new PurchaseResultData();
			result.id = productId;
			result.result = paid ? PurchaseResultEnum.PURCHASED : PurchaseResultEnum.FAILED;
			callback(result);
		});
	}

	public virtual void RestoreTransactions(Action<RestoredItem> callback)
	{
		Billing.Restore(delegate(System.Collections.Generic.List<string> ids) {
			RestoredItem restored = new RestoredItem();
			if(ids.Count > 0){
				restored.result = PurchaseResultEnum.PURCHASED;
				restored.id.AddRange(ids);
			}
			callback(restored);
		});
	}
}
