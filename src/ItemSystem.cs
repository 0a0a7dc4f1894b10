using System.Collections.Generic;
using UniShare.Json;

/// <summary>
/// The signed-in account's coins and backpack, saved in its PlayerInfo file, and the item and coin
/// catalogues shipped in Config/Item_Config and Config/Coin_Config. A new account starts with no
/// coins and an empty backpack.
/// </summary>
public class ItemSystem
{
	private int _coinCount;
	private Dictionary<ItemType, int> _backpack = new Dictionary<ItemType, int>();
	private List<ItemProperty> _itemPropertyList;
	private List<CoinProperty> _coinPropertyList;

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

	private void SerializeCoin()
	{
		EasySaveManager.SaveInt(_coinCount, ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "Coins");
	}

	private void SerializeBackpack()
	{
		Dictionary<string, string> saved = new Dictionary<string, string>();
		foreach(KeyValuePair<ItemType, int> kv in _backpack){
			saved[kv.Key.ToString()] = kv.Value.ToString();
		}
		EasySaveManager.SaveDic(saved, ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "Backpack");
	}

	#region coins
	public int GetAllCoin()
	{
		return _coinCount;
	}

	public void AddCoin(int count)
	{
		_coinCount += count;
		SerializeCoin();
	}

	/// <summary>
	/// Coins never go below zero: removing more than the player has leaves none.
	/// </summary>
	public void RemoveCoin(int count)
	{
		_coinCount = System.Math.Max(0, _coinCount - count);
		SerializeCoin();
	}
	#endregion

	#region backpack
	public bool HasItem(ItemType type)
	{
		return GetItemCount(type) > 0;
	}

	public int GetItemCount(ItemType type)
	{
		int count;
		_backpack.TryGetValue(type, out count);
		return count;
	}

	/// <summary>
	/// Adds bought items. The game server, when one is signed in, keeps its own count of them.
	/// </summary>
	public void AddItemForConsumption(ItemType type, int count)
	{
		AddItemNotSentServer(type, count);
	}

	/// <summary>
	/// Adds items the server already knows of (a refund or a continue).
	/// </summary>
	public void AddItemNotSentServer(ItemType type, int count)
	{
		_backpack[type] = GetItemCount(type) + count;
		SerializeBackpack();
	}

	/// <summary>
	/// Uses one owned item: its count falls by one (the backpack hears OnBackpackGameItem). A life
	/// item adds its lives (5 or 29) at once.
	/// </summary>
	public void UseItem(ItemType type, ItemStateDate state)
	{
		if(!HasItem(type)){
			return;
		}
		_backpack[type] = GetItemCount(type) - 1;
		SerializeBackpack();
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBackpackGameItem, type);
		if(type == ItemType.FiveMoreLife){
			GameManager.Instance().EnergySystem.AddEnergy(5);
		}else if(type == ItemType.TwityNineMoreLife){
			GameManager.Instance().EnergySystem.AddEnergy(29);
		}
	}

	/// <summary>
	/// Opens the confirmation to buy the item that info names.
	/// </summary>
	public void BuyItem(WindowInfo info)
	{
		PanelController.DisplayPanel(UIPanelEnum.SureBuyPanel, info);
	}
	#endregion

	#region catalogue
	public bool HasGetItemConfig()
	{
		return GetItemPropertyList().Count > 0;
	}

	public bool HasGetCoinConfig()
	{
		return GetCoinPropertyList().Count > 0;
	}

	public List<ItemProperty> GetItemPropertyList()
	{
		if(_itemPropertyList == null){
			_itemPropertyList = new List<ItemProperty>(JsonReader.Deserialize<ItemProperty[]>(SaveLoadManager.GetResourcesString("Config/Item_Config")));
		}
		return _itemPropertyList;
	}

	public List<CoinProperty> GetCoinPropertyList()
	{
		if(_coinPropertyList == null){
			_coinPropertyList = new List<CoinProperty>(JsonReader.Deserialize<CoinProperty[]>(SaveLoadManager.GetResourcesString("Config/Coin_Config")));
		}
		return _coinPropertyList;
	}

	public ItemProperty GetItemPropertyByType(ItemType type)
	{
		return GetItemPropertyList().Find(p => p.itemType == type);
	}

	public ItemType GetItemTypeByID(int id)
	{
		return GetItemPropertyList().Find(p => p.id == id).itemType;
	}

	/// <summary>
	/// The boosters a level offers before it starts, in the order of its pushItems.
	/// </summary>
	public ItemProperty[] GetItemPropertyByLevelIDs(List<int> ids)
	{
		if(ids == null){
			return null;
		}
		return ids.ConvertAll(id => GetItemPropertyList().Find(p => p.id == id)).FindAll(p => p != null).ToArray();
	}

	public CoinProperty GetCoinDataById(string id)
	{
		return GetCoinPropertyList().Find(c => c.id == id);
	}
	#endregion
}
