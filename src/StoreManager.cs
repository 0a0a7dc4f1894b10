using System;

/// <summary>
/// Hands purchases and restores to the store the game config chose. A config without a store
/// (AppStore builds none) answers every purchase unpaid and restores nothing.
/// </summary>
public class StoreManager
{
	private static StoreManager _instance;

	public static StoreManager GetInstance()
	{
		if(_instance == null){
			_instance = new StoreManager();
		}
		return _instance;
	}

	private StoreBase Store
	{
		get
		{
			GameConfigData config = GameConfigManager.Instance.configData;
			return config == null ? null : config.store;
		}
	}

	public void PurchaseItem(string productId, Action<PurchaseResultData> callback)
	{
		if(Store == null){
			PurchaseResultData result = new PurchaseResultData();
			result.id = productId;
			result.result = PurchaseResultEnum.FAILED;
			callback(result);
			return;
		}
		Store.PurchaseItem(productId, callback);
	}

	public void RestoreTransactions(Action<RestoredItem> callback)
	{
		if(Store == null){
			callback(new RestoredItem());
			return;
		}
		Store.RestoreTransactions(callback);
	}
}
