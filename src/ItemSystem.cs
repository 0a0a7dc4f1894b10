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
	public void AddCoin(int count)
	{
		_coinCount += count;
		EasySaveManager.SaveInt(_coinCount, ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "Coins");
	}

	public int GetItemCount(ItemType type)
	{
		int count;
		return _backpack.TryGetValue(type, out count) ? count : 0;
	}

	public void AddItemNotSentServer(ItemType type, int count)
	{
		_backpack[type] = GetItemCount(type) + count;
		Dictionary<string, string> saved = new Dictionary<string, string>();
		foreach(KeyValuePair<ItemType, int> kv in _backpack){
			saved[kv.Key.ToString()] = kv.Value.ToString();
		}
		EasySaveManager.SaveDic(saved, ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "Backpack");
	}

	public ItemType GetItemTypeByID(int id)
	{
		return (ItemType)id;
	}

	public ItemProperty GetItemPropertyByType(ItemType type)
	{
		ItemProperty item = new ItemProperty();
		item.id = (int)type;
		item.name = type.ToString();
		return item;
	}

	/// <summary>
	/// Uses one of the item on the board (the board's smallest version; the shop's replaces it).
	/// </summary>
	public void UseItem(ItemType type, ItemStateDate state)
	{
		if(_backpack.ContainsKey(type) && _backpack[type] > 0){
			_backpack[type]--;
		}
	}
}
