/*
 * Shows a confirmation panel that either sells one shop item or coin pack, or, when the player is
 * out of lives, offers lives for coins, asking friends, or raising the life cap. Open reads the
 * WindowInfo from the calling panel, stores which panel opened it (_parentPanel, _discernPanel)
 * and the level id in play, and shows either the no-lives group or the buy group. Taps go through
 * EventButtonGroup, which uses the canClickOrDrag flag to accept one tap at a time. Each handler
 * takes coins, grants the item, then branches on _parentPanel to choose notifications or the next
 * panel. If coins fall short, the handlers hide this panel and open TipsforBuyCoinPanel instead.
 */
using UnityEngine;
using System.Collections.Generic;
/**
* 确定购买
* SureBuyPanel.cs
*/
public class SureBuyPanel : GameBasePanel
{
	/// <summary>
	/// Coin price of the no-lives offer; Open shows it as "x 78", and MoreLivesHandle checks and
	/// removes the same amount.
	/// </summary>
	private const int TwityNineMoreLifePrice = 78;
	/// <summary>
	/// Holds the no-lives widgets; Open shows exactly one of this group and _buyTran.
	/// </summary>
	public Transform _noLivesTran;
	public Transform _buyTran;
	public Transform moreLivesButton;
	public Transform askFriendButton;
	public Transform addLifeSizeButton;
	public TextMeshProController morePriceLabel;
	/// <summary>
	/// Written only by OnUpdateTimeToResumeLabel, and only while isNolives is set.
	/// </summary>
	public TextMeshProController _timeToResumeLabel;
	/**
	* 物品或者金币名字
	* */
	public TextMeshProController _nameLabel;
	/**
	* 物品或金币描述
	* */
	public TextMeshProController _desLabel;
	/**
	* 物品的价格
	* */
	public TextMeshProController _itemPriceLabel;
	/**
	* 金币的价格
	* */
	public TextMeshProController _coinPriceLabel;
	/**
	* 物品的数量
	* */
	public TextMeshProController _itemQuantityLabel;
	/**
	* 金币拥有数量
	* */
	public TextMeshProController _coinOwnLabel;
	/**
	* 有可能是物品或者金币
	* */
	public UISprite _coinBG;
	/// <summary>
	/// Shows the item or coin image that Open loads from ConfigContext.
	/// </summary>
	public UITexture _texture;
	public Transform _buyButton;
	public Transform _closeButton;
	public ExceptionTran exceptionTran;
	/**
	 * 获取当点击BUTTON的父容器
	 * */
	private UIPanelEnum _parentPanel;
	/// <summary>
	/// Second routing key from WindowInfo; when it is MenuPanel, a finished purchase also sends
	/// OnCloseShopPanel, and a short-of-coins purchase from a MenuPanel or ShopPanel parent passes
	/// MenuPanel on to the coin tips panel.
	/// </summary>
	private UIPanelEnum _discernPanel;
	/// <summary>
	/// Level id from WindowInfo.id; stored in the level data and TileGameManager when a bought life
	/// starts a level, and passed to LevelInfoPanel from the lose screen.
	/// </summary>
	private string _currentID;
	/**
	 * 要购买的物品类型
	 * */
	private ItemType _itemType;
	/**
	 * 购买何种物品
	 * */
	private ItemProperty _itemData;
	/// <summary>
	/// Filled only when Open shows a coin pack, looked up by info.coinId.
	/// </summary>
	private CoinProperty _coinData;
	/// <summary>
	/// Set in Open only when the buy group is shown; BuyHandle acts on it only when it is Item.
	/// </summary>
	private ShopTypeEnum _shopTypeEnum;
	
	protected override void Awake()
	{
		base.Awake();
		// Every button handler clears this flag on the first accepted tap. Only asking friends,
		// which leaves this panel up, sets it back to true.
		canClickOrDrag = true;		
		// All five buttons share the same click and drag handlers, so the tapped button has to be
		// told apart by its GameObject, as EventButtonGroup does.
		UIEventListener.Get(_buyButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_buyButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(moreLivesButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(moreLivesButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(askFriendButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(askFriendButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(addLifeSizeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(addLifeSizeButton.gameObject).onDrag += OnDragEvent;
	}	
	
	/// <summary>
	/// Compares the object against each button in turn; a tap on anything else, or any tap while
	/// canClickOrDrag is false, does nothing. Clearing the flag before the handler runs stops a
	/// second tap from buying or closing twice while the exit animation plays.
	/// </summary>
	protected override  void EventButtonGroup (GameObject go)
	{
		if (go == null) {
			return ;	
		}
		if(_buyButton.gameObject == go)
		{//点击购买可触发
			if(!canClickOrDrag)	
				return;
			canClickOrDrag = false;
			BuyHandle(go);
		}
		else if(_closeButton.gameObject == go)
		{//关闭可触发
			if(!canClickOrDrag)	
				return;
			canClickOrDrag = false;
			CloseHandle(go);
		}
		else if(moreLivesButton.gameObject == go)
		{
			if(!canClickOrDrag)	
				return;
			canClickOrDrag = false;
			MoreLivesHandle(go);
		}
		else if(askFriendButton.gameObject == go)
		{
			if(!canClickOrDrag)	
				return;
			canClickOrDrag = false;
			AskFriendHandle(go);
		}
		else if(addLifeSizeButton.gameObject == go)
		{
			if(!canClickOrDrag)	
				return;
			canClickOrDrag = false;
			AddLifeSizeHandle(go);
		}
	}	

	public override void Open (WindowInfo info)
	{
		base.Open (info);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		// Slides the panel in from x = -700 to 0 over 0.6 s; tile input is frozen while it is up.
		CurveInfo cu = new CurveInfo();
		cu.tranObj = _transform;
		cu.curveObj = CurveLibrary.Instance.curve06;
		cu.timeObj = 0.6f;
		cu.fromValue = -700f;
		cu.toValue = 0f;
		MoveHorizontalTranByCurve(cu);
		TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
		// Reset on each open so countdown updates reach the label only when this opening is the
		// no-lives layout.
		isNolives = false;
		_parentPanel = info.parentPanel;
		_discernPanel = info.discernPanel;
		_currentID = info.id;
		if(_parentPanel==UIPanelEnum.LevelInfoPanel || _parentPanel==UIPanelEnum.LoseTipsPanel)
		{
			// A shop type left at its default is read as an out-of-lives request; this layout
			// returns early, so price, name and coin labels are not filled.
			if(info.shopTypeEnum == default(ShopTypeEnum))
			{//精力不足
				isNolives = true;
				morePriceLabel.text = "x "+TwityNineMoreLifePrice;
				WidgetEnable(_noLivesTran,true);
				// Asking friends needs a Facebook connection, so the button is hidden without one.
				if(!ConnectionManager.Instance.connectFacebookSuc)
					WidgetEnable(askFriendButton,false);
				// The cap-raise offer is hidden once the energy size reaches 9; at 8 it is still
				// shown.
				if(GameManager.Instance().EnergySystem.GetCurrentEnergySize()>=9)
					WidgetEnable(addLifeSizeButton,false);
				WidgetEnable(_buyTran,false);
				return;
			} 
			else
			{
				WidgetEnable(_noLivesTran,false);
				WidgetEnable(_buyTran,true);
			}
		}
		else
		{
			WidgetEnable(_noLivesTran,false);
			WidgetEnable(_buyTran,true);
		}
		// The owned coin total is filled for both buy layouts.
		_coinOwnLabel.text = GameManager.Instance().ItemSystem.GetAllCoin().ToString();
		_shopTypeEnum = info.shopTypeEnum;		
		if(_shopTypeEnum == ShopTypeEnum.Item)
		{
			_coinBG.enabled = true;
			_itemPriceLabel.IsOpen = true;
			_coinPriceLabel.IsOpen = false;
			_itemType = info.itemType;			
			_desLabel.enabled = true;
			_itemData = GameManager.Instance().ItemSystem.GetItemPropertyByType(_itemType);
			_itemPriceLabel.text = Language.Get("ShopPanel.Label.ItemPriceLabel",_itemData.price);
			_desLabel.text = Language.Get(_itemData.description);
			_texture.mainTexture = ConfigContext.Instance.GetTexture2D(_itemData.texture);
			_nameLabel.text = Language.Get(_itemData.name);
			_itemQuantityLabel.IsOpen = true;
			// A bundle of 3 shows "x3"; a single item shows no count.
			if(_itemData.conbinQuantity>1)
			    _itemQuantityLabel.text = "x"+_itemData.conbinQuantity;
			else
				_itemQuantityLabel.text = string.Empty;
		}
		else if(_shopTypeEnum == ShopTypeEnum.Coin)
		{
			// Coin packs hide the item price, quantity and description and show only name, coin
			// price and image.
			_coinBG.enabled = false;
			_itemPriceLabel.IsOpen = false;
			_coinPriceLabel.IsOpen = true;
			_itemQuantityLabel.IsOpen = false;
			_desLabel.enabled = false;
			_coinData = GameManager.Instance().ItemSystem.GetCoinDataById(info.coinId);
			_nameLabel.text = Language.Get(_coinData.name);
			_coinPriceLabel.text = Language.Get("ShopPanel.Label.CoinPriceLabel",_coinData.price);
			_texture.mainTexture = ConfigContext.Instance.GetTexture2D(_coinData.image);
		}
	}
	/**
	 * 购买
	 * */
	private void BuyHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		if(_shopTypeEnum == ShopTypeEnum.Item)
		{
			// Coins are checked and removed before anything is granted; with 100 coins and a price
			// of 60, 40 remain and the grant follows, while with 50 coins the else branch runs and
			// no coins are taken.
			int buyPrice = _itemData.price;
			int allCoin = GameManager.Instance().ItemSystem.GetAllCoin();
			if(allCoin >= buyPrice)
			{
				GameManager.Instance().ItemSystem.RemoveCoin(buyPrice);
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateCoinLabel);
			}
			else
			{
				// Not enough coins: this panel and, for some parents, the parent are hidden, and
				// TipsforBuyCoinPanel opens with a parentPanel naming where to return. Menu cases
				// and LoseTipsPanel keep their parent visible.
				WindowInfo winInfo = new WindowInfo();
				winInfo.parentPanel = UIPanelEnum.SureBuyPanel;
				if(_parentPanel == UIPanelEnum.MenuPanel && _discernPanel == UIPanelEnum.MenuPanel)
				{
					winInfo.parentPanel = UIPanelEnum.MenuPanel;
					winInfo.discernPanel = UIPanelEnum.MenuPanel;
				}
				else if(_parentPanel == UIPanelEnum.ShopPanel && _discernPanel == UIPanelEnum.MenuPanel)
				{					
					winInfo.parentPanel = UIPanelEnum.ShopPanel;
					winInfo.discernPanel = UIPanelEnum.MenuPanel;
				}
				else if(_parentPanel == UIPanelEnum.BackpackPanel)
				{
					winInfo.parentPanel = UIPanelEnum.BackpackPanel;
					PanelController.HidePanel(_parentPanel);
				}
				else if(_parentPanel == UIPanelEnum.ShopPanel)
				{
					winInfo.parentPanel = UIPanelEnum.ShopPanel;
					PanelController.HidePanel(_parentPanel);
				}
				else if(_parentPanel == UIPanelEnum.LevelInfoPanel)
				{					
					winInfo.parentPanel = UIPanelEnum.LevelInfoPanel;
					PanelController.HidePanel(_parentPanel);
				}
				else if(_parentPanel == UIPanelEnum.LoseTipsPanel)
				{					
					winInfo.parentPanel = UIPanelEnum.LoseTipsPanel;
				}
				else
				{
					// Any other parent is hidden, and the tips panel gets SureBuyPanel as its
					// parent, the value set above.
					PanelController.HidePanel(_parentPanel);
				}
				PanelController.HidePanel(UIPanelEnum.SureBuyPanel);				
				winInfo.shopTypeEnum = ShopTypeEnum.Coin;				
				PanelController.DisplayPanel(UIPanelEnum.TipsforBuyCoinPanel,winInfo);
				return;
			}
            
			// Each item type adds its conbinQuantity; the parent panel then decides which screens
			// get refreshed.
			if(_itemType == ItemType.FiveMoreLife)
			{
				// Bought from the level info screen, the life is used at once: the level id is
				// stored, the item is consumed outside play, one energy is removed and OnPlayHeart
				// is sent with the id.
				if(_parentPanel == UIPanelEnum.LevelInfoPanel)
				{
					GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
			        ConfigContext.Instance.gameLevelData.curPlayID = _currentID;
					TileGameManager.Instance.currentID = _currentID;
					ItemStateDate itemState = new ItemStateDate();
					itemState.useInGame = false;
					GameManager.Instance().ItemSystem.UseItem(_itemType, itemState);
					GameManager.Instance().EnergySystem.RemoveEnergy(1);
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPlayHeart,_currentID);
				}
				else if(_parentPanel == UIPanelEnum.ShopPanel)
				{
					GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
				}
				else if(_parentPanel == UIPanelEnum.BackpackPanel)
				{
					GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBackpackGameItem,_itemType);
				}
				else if(_parentPanel == UIPanelEnum.LoseTipsPanel)
				{
					GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType, _itemData.conbinQuantity);
					// From the lose screen, the in-game item list is cleared and LevelInfoPanel
					// reopens for the same level, naming this panel and the bought item type.
					TileGameManager.Instance.itemDataList.Clear();
					WindowInfo winInfo = new WindowInfo();
			        winInfo.id = _currentID;
					winInfo.parentPanel = UIPanelEnum.SureBuyPanel;
					winInfo.itemType = _itemType;
					PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, winInfo);
				}
				else
				{
					GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
				}
			}
			else if(_itemType == ItemType.TwityNineMoreLife)
			{
				GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
				if(_parentPanel == UIPanelEnum.BackpackPanel)
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBackpackGameItem,_itemType);
				}
			}
			else if(_itemType == ItemType.Hammer || _itemType == ItemType.HorizontalMagicStick
				|| _itemType == ItemType.VerticalMagicStick || _itemType == ItemType.CrossMagicStick
				|| _itemType == ItemType.SwappingItem)
			{
				GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
				// Shop purchases refresh the in-game item bar only when the loaded scene name
				// contains "Lv".
				if(_parentPanel == UIPanelEnum.ShopPanel && Application.loadedLevelName.Contains("Lv"))
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshGameItem,_itemType);
				}
				if(_parentPanel == UIPanelEnum.MenuPanel)
				{//刷新游戏道具状态
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshGameItem,_itemType);
				}
				else if(_parentPanel == UIPanelEnum.BackpackPanel)
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBackpackGameItem,_itemType);
				}
			}
			else if(_itemType == ItemType.FiveMoreSteps
				|| _itemType == ItemType.ResurrectionInGame)
			{
				GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
				if(_parentPanel == UIPanelEnum.ShopPanel && Application.loadedLevelName.Contains("Lv"))
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshGameItem,_itemType);
				}
				if(_parentPanel == UIPanelEnum.MenuPanel)
				{//刷新游戏道具状态
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshGameItem,_itemType);
				}
				else if(_parentPanel == UIPanelEnum.BackpackPanel)
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBackpackGameItem,_itemType);
				}
			} 
			else if(_itemType == ItemType.EnergyBallFiveDestroyer
			|| _itemType == ItemType.RandomDestroyer)
			{
				GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
				// Destroyer items refresh the level info screen's destroyer slots, or the backpack
				// when bought from there.
				if(_parentPanel == UIPanelEnum.LevelInfoPanel)
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshDestroyerItem,_itemType);
				}
				else if(_parentPanel == UIPanelEnum.BackpackPanel)
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBackpackGameItem,_itemType);
				}
			}
			else if(_itemType == ItemType.RaiseTenPerDestroyer)
			{
				GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType,_itemData.conbinQuantity);
				if(_parentPanel == UIPanelEnum.LevelInfoPanel)
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshDestroyerItem,_itemType);
				}
				else if(_parentPanel == UIPanelEnum.BackpackPanel)
				{
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBackpackGameItem,_itemType);
				}
			}
			// Logged for every item purchase that reaches this point, after the type-specific
			// grant.
			StatisticsManager.Instance.LogBoosterPurchasedByCoins(_itemType.ToString());
			// Slides out to x = -700 over 0.4 s; hiding waits the same 0.4 s so the panel is not
			// removed mid-animation.
			CurveInfo cu = new CurveInfo();
			cu.tranObj = _transform;
			cu.curveObj = CurveLibrary.Instance.curve07;
			cu.timeObj = 0.4f;
			cu.fromValue = 0f;
			cu.toValue = -700f;
			MoveHorizontalTranByCurve(cu);
			ScheduledTaskManager.main.WaitFor(0.4f)
				.Then(delegate { 
					PanelController.HidePanel(UIPanelEnum.SureBuyPanel);
					// When the purchase came by way of the menu, the shop panel underneath is
					// closed as well.
					if(_discernPanel == UIPanelEnum.MenuPanel)
					{
						NotifyUtil.SendNotifyToUI(UIMessageEnum.OnCloseShopPanel);
					}
		    });
		}
	}
	
	/// <summary>
	/// Drops the panel vertically to -1050 over 0.6 s, then resets its local position to zero
	/// before hiding, so the next Open starts from a centred transform.
	/// </summary>
	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		CurveInfo cu = new CurveInfo();
		cu.tranObj = _transform;
		cu.curveObj = CurveLibrary.Instance.curve10;
		cu.timeObj = 0.6f;
		cu.fromValue = 0f;
		cu.toValue = -1050f;
		MoveVerticalTran(cu);
		ScheduledTaskManager.main.WaitFor(0.6f)
				.Then(delegate { 
					_transform.localPosition = Vector3.zero;
					PanelController.HidePanel(UIPanelEnum.SureBuyPanel);
		});
	}
	
	private void MoreLivesHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		// Lives cost TwityNineMoreLifePrice coins: removed locally, the coin label refreshed, and
		// the negative amount, e.g. "-78", sent through ConnectionManager as a coin change.
		int allCoin = GameManager.Instance().ItemSystem.GetAllCoin();
		if(allCoin >= TwityNineMoreLifePrice)
		{
			GameManager.Instance().ItemSystem.RemoveCoin(TwityNineMoreLifePrice);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateCoinLabel);
			Dictionary<string,string> data = new Dictionary<string, string>();
			data.Add("coin","-" + TwityNineMoreLifePrice);
			ConnectionManager.Instance.SentAddCoinsRequest(data);
		}
		else
		{
			// Short of coins: only a LevelInfoPanel parent is hidden; the tips panel is given
			// LevelInfoPanel or LoseTipsPanel as its parent, and the default otherwise.
			WindowInfo winInfo = new WindowInfo();
			if(_parentPanel == UIPanelEnum.LevelInfoPanel)
			{
				winInfo.parentPanel = UIPanelEnum.LevelInfoPanel;
				PanelController.HidePanel(_parentPanel);
			}
			else if(_parentPanel == UIPanelEnum.LoseTipsPanel)
			{					
				winInfo.parentPanel = UIPanelEnum.LoseTipsPanel;
			}
			PanelController.HidePanel(UIPanelEnum.SureBuyPanel);				
			winInfo.shopTypeEnum = ShopTypeEnum.Coin;				
			PanelController.DisplayPanel(UIPanelEnum.TipsforBuyCoinPanel,winInfo);
			return;
		}
		PanelController.HidePanel(UIPanelEnum.SureBuyPanel);
		// With a LevelInfoPanel or LoseTipsPanel parent, one TwityNineMoreLife item is added and
		// used straight away.
		if(_parentPanel == UIPanelEnum.LevelInfoPanel)
		{
			GameManager.Instance().ItemSystem.AddItemForConsumption(ItemType.TwityNineMoreLife,1);
		    ConfigContext.Instance.gameLevelData.curPlayID = _currentID;
			TileGameManager.Instance.currentID = _currentID;
			ItemStateDate itemState = new ItemStateDate();
			itemState.useInGame = false;
			GameManager.Instance().ItemSystem.UseItem(ItemType.TwityNineMoreLife, itemState);
			// Like the five-life purchase from level info: one energy is removed and OnPlayHeart
			// starts the level with the stored id.
			GameManager.Instance().EnergySystem.RemoveEnergy(1);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPlayHeart,_currentID);
		}
		else if(_parentPanel == UIPanelEnum.LoseTipsPanel)
		{//如果是loseTips panel精力不足
			GameManager.Instance().ItemSystem.AddItemForConsumption(ItemType.TwityNineMoreLife,1);
			ItemStateDate itemState = new ItemStateDate();
			itemState.useInGame = false;
			GameManager.Instance().ItemSystem.UseItem(ItemType.TwityNineMoreLife, itemState);
			// From the lose screen, no energy is removed; the item list is cleared and
			// LevelInfoPanel reopens for the same level with LoseTipsPanel as its parent.
			TileGameManager.Instance.itemDataList.Clear();
			WindowInfo winInfo = new WindowInfo();
			winInfo.id = _currentID;
			winInfo.parentPanel = UIPanelEnum.LoseTipsPanel;
			PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, winInfo);
		}
	}
	
	private void AskFriendHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		WindowInfo winInfo = new WindowInfo();
		winInfo.parentPanel = UIPanelEnum.SureBuyPanel;
		// The "Life" tag tells the request panel that lives are being asked for.
		winInfo.data = "Life";
		PanelController.DisplayPanel(UIPanelEnum.AskRequestPanel,winInfo);
		// This panel stays up under the request, so its buttons must work again after it.
		canClickOrDrag = true;
	}
	
	private void AddLifeSizeHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		// Hidden first, then AddLifeForeverPanel opens naming SureBuyPanel as its parent.
		PanelController.HidePanel(UIPanelEnum.SureBuyPanel);
		WindowInfo winInfo = new WindowInfo();
		winInfo.parentPanel = UIPanelEnum.SureBuyPanel;
		PanelController.DisplayPanel(UIPanelEnum.AddLifeForeverPanel,winInfo);
	}
	/**
	* 时间接受
	*/
	private bool isNolives = false;
	/// <summary>
	/// Receives the refill countdown; the cast expects obj to be a string, and the label changes
	/// only in the no-lives layout.
	/// </summary>
	private void OnUpdateTimeToResumeLabel(object obj)
	{
		if(isNolives)
		{
			string timeStr = string.Empty;
			timeStr = (string)obj;
			_timeToResumeLabel.text = timeStr;
		}
	}

	public override void Close ()
	{
		// Gives tile input back only when the menu opened this panel; otherwise the game state set
		// in Open is left unchanged here.
		if(_parentPanel == UIPanelEnum.MenuPanel)
		{
			TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
		}
		base.Close ();
	}
	
}
