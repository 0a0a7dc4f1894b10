using System.Collections.Generic;

/// <summary>
/// The signed-in account's coins and backpack, saved in its PlayerInfo file. A new account starts
/// with no coins and an empty backpack.
/// </summary>
public class ItemSystem
{
	private int _coinCount;
	private Dictionary<ItemType, int> _backpack = new Dictionary<ItemType, int>();

	public void DeserializeCoinFactory()
	{
		string account = ConnectionManager.Instance.Account;
		if(EasySaveManager.IsInfoExist(account, FileEnum.PlayerInfo.ToString(), "Coins")){
			_coinCount = EasySaveManager.LoadInt(account, FileEnum.PlayerInfo.ToString(), "Coins");
		}else{
			_coinCount = 0;
			EasySaveManager.SaveInt(_coinCount, account, FileEnum.PlayerInfo.ToString(), "Coins");
		}
	}

	/// <summary>
	/// Item counts are saved by item name; names this build does not know are skipped.
	/// </summary>
	public void DeserializeBackpack()
	{
		string account = ConnectionManager.Instance.Account;
		_backpack.Clear();
		if(!EasySaveManager.IsInfoExist(account, FileEnum.PlayerInfo.ToString(), "Backpack")){
			EasySaveManager.SaveDic(new Dictionary<string, string>(), account, FileEnum.PlayerInfo.ToString(), "Backpack");
			return;
		}
		Dictionary<string, string> saved = EasySaveManager.LoadDic(account, FileEnum.PlayerInfo.ToString(), "Backpack");
		foreach(KeyValuePair<string, string> kv in saved){
			if(System.Enum.IsDefined(typeof(ItemType), kv.Key)){
				_backpack[(ItemType)System.Enum.Parse(typeof(ItemType), kv.Key)] = int.Parse(kv.Value);
			}
		}
	}
	public int GetAllCoin()
	{
		return _coinCount;
	}

	public void RemoveCoin(int count)
	{
		_coinCount -= count;
		EasySaveManager.SaveInt(_coinCount, ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "Coins");
	}
}
