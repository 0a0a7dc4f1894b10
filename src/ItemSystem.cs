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
	private ItemStateDate _stickState;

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
	/// Adds bought items and reports the purchase to the game server, when one is signed in.
	/// </summary>
	public void AddItemForConsumption(ItemType type, int count)
	{
		AddItemNotSentServer(type, count);
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("item", GetItemPropertyByType(type).id.ToString());
		dic.Add("count", count.ToString());
		ConnectionManager.Instance.SentBuyItemRequest(dic);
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
		// In a level the magic stick's first tap only opens the direction chooser; the chosen
		// direction uses it on the same cell.
		if(state != null && state.useInGame && type == ItemType.HorizontalMagicStick && state != _stickState){
			_stickState = state;
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUseHorizontalMagicStick, state);
			return;
		}
		// The swapping item's first tap picks a tile; a tap on its neighbour swaps them.
		if(state != null && state.useInGame && type == ItemType.SwappingItem && !IsSwapPair(state.tileContainerBase)){
			swapTile = state.tileContainerBase == null ? null : state.tileContainerBase.GetCurrentTile();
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
		if(state != null && state.useInGame){
			usedInLevel.Add(GetItemPropertyByType(type).id + "_1");
			UseInGame(type, state);
		}
	}

	/// <summary>
	/// The items used on the board since the level started, "<itemID>_1" for each use: the
	/// level's report hands them to the game server.
	/// </summary>
	public List<string> usedInLevel = new List<string>();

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

	#region in a level
	/// <summary>
	/// An item acts on the board: the hammer breaks the tapped cell's tile (or the blocker there),
	/// the magic sticks clear its row, its column or both, the swapping item swaps the tile picked
	/// before with this one, five more steps or seconds extend the level, and the destroyers put a
	/// rainbow tile or a striped tile on the board. The HUD hears OnUsedGameItem.
	/// </summary>
	private void UseInGame(ItemType type, ItemStateDate state)
	{
		TileGameManager manager = TileGameManager.Instance;
		ItemUseStatic use = new ItemUseStatic();
		use.itemType = type;
		use.inGameEnd = ConditionManager.Instance.inUsingItem;
		TileContainerBase cell = state.tileContainerBase;
		if(type == ItemType.Hammer && cell != null){
			if(cell.GetCurrentTile() != null){
				cell.GetCurrentTile().Destruct(ItemScore());
			}else{
				foreach(Blocker blocker in GameObjectUtil.FindObjectsByType<Blocker>()){
					if(blocker.GetCurrentContainer() == cell){
						blocker.Destruct();
					}
				}
			}
		}else if(type == ItemType.HorizontalMagicStick && cell != null){
			_stickState = null;
			DestructLines(cell, manager.isHorizatolWhenUseItem, !manager.isHorizatolWhenUseItem);
		}else if(type == ItemType.VerticalMagicStick && cell != null){
			DestructLines(cell, false, true);
		}else if(type == ItemType.CrossMagicStick && cell != null){
			DestructLines(cell, true, true);
		}else if(type == ItemType.SwappingItem && cell != null){
			Tile first = swapTile;
			swapTile = null;
			manager.SwapTiles(first, cell.GetCurrentTile(), true);
		}else if(type == ItemType.FiveMoreSteps || type == ItemType.FiveMoreTime || type == ItemType.ResurrectionInGame){
			use.addMoves = type == ItemType.FiveMoreTime ? 0 : 5;
			use.addBlood = type == ItemType.ResurrectionInGame ? manager.levelInfoData.hamsterBlood - manager.hamsterBlood : 0f;
			manager.hamsterBlood += use.addBlood;
			manager.addedLimit += 5;
			ConditionManager.Instance.inUsingItem = false;
		}else if(type == ItemType.EnergyBallFiveDestroyer || type == ItemType.RandomDestroyer){
			List<Tile> normals = manager.activeTiles.FindAll(t => t.tileType == TileTypeEnum.Normal);
			if(normals.Count > 0){
				Tile tile = normals[UnityEngine.Random.Range(0, normals.Count)];
				if(type == ItemType.EnergyBallFiveDestroyer){
					tile.ConvertToFive();
				}else if(UnityEngine.Random.Range(0, 2) == 0){
					tile.ConvertToSpecialHorizon();
				}else{
					tile.ConvertToSpecialVertical();
				}
			}
		}
		ConditionManager.Instance.OnItemUsed(type);
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUsedGameItem, use);
	}

	/// <summary>
	/// The tile the swapping item picked first; the next tap on a neighbour swaps with it.
	/// </summary>
	public Tile swapTile;

	private bool IsSwapPair(TileContainerBase cell)
	{
		TileContainerBase first = swapTile == null ? null : swapTile.GetCurrentContainer();
		return first != null && cell != null && TileMerge.IsSwappable(swapTile) && TileMerge.IsSwappable(cell.GetCurrentTile())
			&& (first.neighborUp == cell || first.neighborDown == cell || first.neighborLeft == cell || first.neighborRight == cell);
	}

	private TileStateData ItemScore()
	{
		TileStateData data = new TileStateData();
		data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
		return data;
	}

	private void DestructLines(TileContainerBase cell, bool row, bool column)
	{
		List<ContainerRow> rows = TileGameManager.Instance.containerRowList;
		int r = rows.FindIndex(x => x.rowContainers.Contains(cell));
		int c = rows[r].rowContainers.IndexOf(cell);
		for(int i = 0; i < rows.Count; i++){
			for(int j = 0; j < rows[i].rowContainers.Count; j++){
				Tile tile = rows[i].rowContainers[j].GetCurrentTile();
				if(tile != null && ((row && i == r) || (column && j == c))){
					tile.Destruct(ItemScore());
				}
			}
		}
	}

	/// <summary>
	/// The boosters picked before the level: each is used on the board as the level starts.
	/// </summary>
	public void ApplyBoosters(List<ItemData> boosters)
	{
		foreach(ItemData booster in boosters){
			ItemStateDate state = new ItemStateDate();
			state.useInGame = true;
			UseItem(GetItemTypeByID(booster.itemID), state);
		}
	}
	#endregion
}
