/*
 * A shop window with two tabs, items and coin packs, each a grid of components built once in Start
 * from the ItemSystem config. Open plays the slide-in animation, stops tiles from moving, shows
 * the coin total, and sets the bag button and the starting tab from the WindowInfo. Tapping an
 * item passes a WindowInfo to ItemSystem.BuyItem. Tapping a coin pack starts a store purchase, and
 * on success sends a recharge request with the pack's p_id and logs the price. Closing plays the
 * slide-out animation and hides the panel 0.4 s later. The parent and discern panels saved in Open
 * decide where control goes next.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Carried in WindowInfo.shopTypeEnum to pick the starting tab, and kept in _shopTypeEnum.
/// </summary>
public enum ShopTypeEnum
{
    None, Item, Coin,
}
public class ShopPanel : GameBasePanel
{
    public Transform UpRightAnchor;
    public Transform UpLeftAnchor;

    public Transform _mask;
    public Transform _bagButton;
    public Transform _closeButton;
    public ImageButtonComponent _itemButton;
    public ImageButtonComponent _coinButton;
    public UIScrollView _propGroup;
    public UIPanel _shopPanel;
    public UIGrid _itemParentGrid;
    public UIGrid _coinParentGrid;
    public TextMeshProController _coinLabel;

    public ExceptionTran exceptionTran;

    private List<ItemComponent> _itemList;
    private List<CoinComponent> _coinList;

    /// <summary>
    /// Filled in Start only when the config has been fetched. If they stay null, CreateItem and
    /// CreateCoin build nothing.
    /// </summary>
    private List<ItemProperty> _itemData;
    private List<CoinProperty> _coinData;

    /// <summary>
    /// Starts as None, which is the enum default, until Open sets Item.
    /// </summary>
    private ShopTypeEnum _shopTypeEnum;
    /// <summary>
    /// _parentPanel decides whether the bag button shows, whether closing opens the map panel, and
    /// whether Close resets the game state. _discernPanel is passed on to item purchases and
    /// decides whether a coin purchase closes the shop.
    /// </summary>
    private UIPanelEnum _parentPanel;
    private UIPanelEnum _discernPanel;

    /// <summary>
    /// Blocks a second coin purchase until the store callback of the first one has run.
    /// </summary>
    private bool canPurchase = true;

    protected override void Awake()
    {
        base.Awake();

        _itemList = new List<ItemComponent>();
        _coinList = new List<CoinComponent>();
        if(_shopPanel == null)
        {
            _shopPanel = GetComponent<UIPanel>();
        }
        // Kept invisible until the next-frame callback in Start has applied the tab, then set back
        // to 1.
        _shopPanel.alpha = 0;

        // The offer wall is loaded only when online and the config toggle is on.
        if(ConnectionCenter.GetInstance().isOnline && GameConfigManager.Instance.toggleOfferwall == true)
        {
            AdvertisementManager.GetInstance().LoadOfferWall();
        }


        UIEventListener.Get(_bagButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_bagButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(_itemButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_itemButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(_coinButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_coinButton.gameObject).onDrag += OnDragEvent;
    }
    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Bag and close share canClickOrDrag because both leave the panel. The tab buttons need no
        // guard, since their handlers return when that tab is already showing.
        if (_bagButton.gameObject == go)
        {
            if (!canClickOrDrag)
            {
                return;
            }
            canClickOrDrag = false;
            BagHandle(go);
        }
        else if (_closeButton.gameObject == go)
        {
            if (!canClickOrDrag)
            {
                return;
            }
            canClickOrDrag = false;
            CloseHandle(go);
        }
        else if (_itemButton.gameObject == go)
        {
            ItemHandle(go);
        }
        else if (_coinButton.gameObject == go)
        {
            CoinHandle(go);
        }
    }

    public override void Open(WindowInfo info)
    {
        base.Open(info);

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));

		PlayOpenAnimation();

		// Tiles stay frozen while the shop is open. Close sets the state back to None only for
		// some parents.
		TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;

		_coinLabel.text = GameManager.Instance().ItemSystem.GetAllCoin().ToString();
        _parentPanel = info.parentPanel;
        _discernPanel = info.discernPanel;

        // Opened from the menu, failure-reason or lose-tips panel, the shop hides its bag button.
        if (_parentPanel == UIPanelEnum.MenuPanel || _parentPanel == UIPanelEnum.FailureReasonPanel || _parentPanel == UIPanelEnum.LoseTipsPanel)
        {
            WidgetEnable(_bagButton.transform, false);
        }
        else
        {
            WidgetEnable(_bagButton.transform, true);
        }
        

        // Item is set first, so CoinHandle does not return early. Passing this panel's own
        // gameObject tells CoinHandle to skip the button sound.
        _shopTypeEnum = ShopTypeEnum.Item;
        SelectItemButton(true);
        if(info.shopTypeEnum == ShopTypeEnum.Coin)
        {
            CoinHandle(gameObject);
        }
    }

    protected override void Start()
    {
        base.Start();

        if(GameManager.Instance().ItemSystem.HasGetItemConfig())
        {
            _itemData = GameManager.Instance().ItemSystem.GetItemPropertyList();
        }
        if (GameManager.Instance().ItemSystem.HasGetCoinConfig())
        {
            _coinData = GameManager.Instance().ItemSystem.GetCoinPropertyList();
        }
        

        // Both grids are active while rows are built and repositioned. The next-frame callback
        // then hides the grid of the tab not showing.
        _itemParentGrid.gameObject.SetActive(true);
        _coinParentGrid.gameObject.SetActive(true);

        ScheduledTaskManager.main.WaitForFrame(0).Then(() =>
        {
            if(_shopTypeEnum == ShopTypeEnum.Item)
            {
                SelectItemButton(true);
            }
            else if (_shopTypeEnum == ShopTypeEnum.Coin)
            {
                SelectItemButton(false);
            }
            _shopPanel.alpha = 1;
        });

        CreateItem();
        CreateCoin();

        // After 0.2 s the scroll view is reset so it starts at the beginning of the newly built
        // content.
        ScheduledTaskManager.main.WaitFor(0.2f).Then(()=> 
        {
            _propGroup.ResetPosition();
        });
    }

    private void ItemHandle(GameObject go)
    {
        if(_shopTypeEnum == ShopTypeEnum.Item)
        {
            return;
        }
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        _shopTypeEnum = ShopTypeEnum.Item;
        SelectItemButton(true);

        _propGroup.ResetPosition();
    }
    private void CoinHandle(GameObject go)
    {
        if(_shopTypeEnum == ShopTypeEnum.Coin)
        {
            return;
        }
        if(go != gameObject)
        {
            SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        }
        
        _shopTypeEnum = ShopTypeEnum.Coin;
        SelectItemButton(false);

        _propGroup.ResetPosition();
    }
    private void BagHandle(GameObject go)
    {
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        // Both grids are put back under the scroll view before switching to the backpack panel.
        _coinParentGrid.transform.parent = _propGroup.transform;
        _itemParentGrid.transform.parent = _propGroup.transform;

        PanelController.HidePanel(UIPanelEnum.ShopPanel);

        WindowInfo windowInfo = new WindowInfo();
        windowInfo.parentPanel = UIPanelEnum.ShopPanel;
        PanelController.DisplayPanel(UIPanelEnum.BackpackPanel, windowInfo);
    }

    private void ChooseItemHandle(GameObject go)
    {
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        ItemComponent _itemComponent = go.GetComponent<ItemComponent>();
        int itemId = _itemComponent.itemData.id;

        WindowInfo windowInfo = new WindowInfo();
        // Only MenuPanel is passed on as discernPanel. Any other value leaves the WindowInfo
        // default.
        if (_discernPanel == UIPanelEnum.MenuPanel)
        {
            windowInfo.discernPanel = UIPanelEnum.MenuPanel;
        }

        windowInfo.parentPanel = UIPanelEnum.ShopPanel;
        windowInfo.shopTypeEnum = ShopTypeEnum.Item;

        // BuyItem receives the item type looked up from the component's id, not the id itself.
        windowInfo.itemType = GameManager.Instance().ItemSystem.GetItemTypeByID(itemId);
        GameManager.Instance().ItemSystem.BuyItem(windowInfo);
    }
    private void ChooseCoinHandle(GameObject go)
    {
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        CoinComponent _coinComponent = go.GetComponent<CoinComponent>();
        string id = string.Empty;

        id = _coinComponent.coinData.id;
        Debug.Log("~~~coin id~~~ " + id);

        // When canPay is false, no purchase is tried and the customer service panel opens instead.
        if (GameConfigManager.Instance.canPay)
        {

            // An empty id, or a purchase still waiting for its callback, makes the tap do nothing.
            if (id != string.Empty && canPurchase)
            {
                canPurchase = false;
                StoreManager.GetInstance().PurchaseItem(id, result =>
                {
                    switch (result.result)
                    {
                        case PurchaseResultEnum.PURCHASED:
                            // The store's result.id is used to look up the pack again, and its
                            // p_id is sent as shop_id. canPurchase is reset for every result,
                            // including FAILED.
                            string shop_id = GameManager.Instance().ItemSystem.GetCoinDataById(result.id).p_id;
                            Debug.Log(result.id + " " + shop_id);

                            Dictionary<string, string> hash = new Dictionary<string, string>();
                            hash.Add("shop_id", shop_id);
                            ConnectionManager.Instance.SentRechargeRequest(hash);
                            StatisticsManager.Instance.LogPurchaseCoins(_coinComponent.coinData.price);
                            StatisticsManager.Instance.LogCoinsProductId(id, _coinComponent.coinData.price);
                            break;
                        case PurchaseResultEnum.FAILED:
                            break;
                        default:
                            break;
                    }
                    canPurchase = true;
                });
                // This runs right after the purchase starts, not in the callback. When discerned
                // from the menu or failure-reason panel, the shop therefore asks to close while
                // the store is still working.
                if (_discernPanel == UIPanelEnum.MenuPanel || _discernPanel == UIPanelEnum.FailureReasonPanel)
                {
                    NotifyUtil.SendNotifyToUI(UIMessageEnum.OnCloseShopPanel, null);
                }
            }
        }
        else
        {
            PanelController.DisplayPanel(UIPanelEnum.CustomerServicePanel);
        }
        
    }

    private void OfferWallHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        AdvertisementManager.GetInstance().ShowOfferWall();
    }

    private void CloseHandle(GameObject go)
    {
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        PlayCloseAnimation();
        // The 0.4 s wait matches the longest close animation, so the panel hides only after it has
        // slid out.
        ScheduledTaskManager.main.WaitFor(0.4f).Then(()=>
        {
            PanelController.HidePanel(UIPanelEnum.ShopPanel);

            // For the four listed parents, the shop only hides and no other panel is displayed.
            if (_parentPanel != UIPanelEnum.MenuPanel && _parentPanel != UIPanelEnum.FailureReasonPanel && _parentPanel != UIPanelEnum.LoseTipsPanel && _parentPanel != UIPanelEnum.AddLifeForeverPanel)
            {
                WindowInfo windowInfo = new WindowInfo();
                windowInfo.parentPanel = UIPanelEnum.ShopPanel;
                PanelController.DisplayPanel(UIPanelEnum.MapPanel, windowInfo);
            }
        });
    }

    private void CreateItem()
    {
        if(_itemData == null || _itemData.Count <= 0)
        {
            return;
        }

        Transform itemPre = GameObjectUtil.LoadGameObject("Component/ItemComponent");
        for (int i = 0; i < _itemData.Count; i++)
        {
            ItemComponent _component = GameObjectUtil.InstantiateObject(itemPre).GetComponent<ItemComponent>();
            _component.transform.parent = _itemParentGrid.transform;
            _component.transform.localScale = Vector3.one;
            _component.name = "ItemComponent" + i;
            _component.SetLevelInfo(_itemData[i]);
            _itemList.Add(_component);
            UIEventListener.Get(_component.gameObject).onClick += ChooseItemHandle;
        }
        _itemParentGrid.Reposition();
    }
    private void CreateCoin()
    {
        if(_coinData == null || _coinData.Count <= 0)
        {
            return;
        }

        Transform coinPre = GameObjectUtil.LoadGameObject("Component/CoinComponent");

        // offerwall
        if (GameConfigManager.Instance.toggleOfferwall == true)
        {
            Transform offerWallCoinPre = GameObjectUtil.LoadGameObject("Component/TapJoyComponent");
            CoinComponent offerWallCoinComponent = GameObjectUtil.InstantiateObject(offerWallCoinPre).GetComponent<CoinComponent>();

            offerWallCoinComponent.transform.parent = _coinParentGrid.transform;
            offerWallCoinComponent.transform.localScale = Vector3.one;
            offerWallCoinComponent.name = "CoinComponent" + 0;

            UIEventListener.Get(offerWallCoinComponent.gameObject).onClick += OfferWallHandle;
        }

        for (int i = 0; i < _coinData.Count; i++)
        {
            // Only entries of type "shop" are listed, so for example the "maplevel" product used
            // by the ad-removal panel is left out. Names skip the indices of skipped entries.
            if (_coinData[i].type == "shop")
            {
                CoinComponent _component = GameObjectUtil.InstantiateObject(coinPre).GetComponent<CoinComponent>();
                _component.transform.parent = _coinParentGrid.transform;
                _component.transform.localScale = Vector3.one;
                _component.name = "CoinComponent" + (i + 1);
                _component.SetCoinInfo(_coinData[i]);
                _coinList.Add(_component);
                UIEventListener.Get(_component.gameObject).onClick += ChooseCoinHandle;
            }
        }
        _coinParentGrid.Reposition();
    }
    /// <summary>
    /// isItem true shows the item grid and hides the coin grid. The button flags are inverted: the
    /// shown tab's button gets SelectButton false and the other gets true.
    /// </summary>
    private void SelectItemButton(bool isItem)
    {
        _itemButton.SelectButton = !isItem;
        _coinButton.SelectButton = isItem;
        _itemParentGrid.gameObject.SetActive(isItem);
        _coinParentGrid.gameObject.SetActive(!isItem);
    }

    private void OnBuySuccessInShop()
    {
        PlayException(exceptionTran, ExceptionEnum.BuySuccess);
    }

    private void OnCloseShopPanel()
    {
        // Same slide-out and 0.4 s hide as CloseHandle, but it never displays the map panel.
        PlayCloseAnimation();
        ScheduledTaskManager.main.WaitFor(0.4f).Then(() =>
        {
            PanelController.HidePanel(UIPanelEnum.ShopPanel);
        });
    }

    private void OnUpdateCoinLabel()
    {
        _coinLabel.text= GameManager.Instance().ItemSystem.GetAllCoin().ToString();
    }

    public override void Close()
    {
        // For other parents, gameStateEnum stays CantMoveTiles after the shop closes.
        if(_parentPanel == UIPanelEnum.MenuPanel || _parentPanel == UIPanelEnum.ShopPanel)
        {
            TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
        }

        base.Close();
        
    }

    /// <summary>
    /// The panel slides from 1050 to 0 over 0.7 s, while the top-right and top-left anchors move
    /// from 150 to -150 and -130. The mask fades from 0 to 0.4 alpha over 0.4 s.
    /// </summary>
    private void PlayOpenAnimation()
    {
        CurveInfo curve01;
        curve01 = new CurveInfo();
        curve01.tranObj = _transform;
        curve01.curveObj = CurveLibrary.Instance.curve06;
        curve01.timeObj = 0.7f;
        curve01.fromValue = 1050;
        curve01.toValue = 0;
        MoveVerticalTran(curve01);

        CurveInfo curve02;
        curve02 = new CurveInfo();
        curve02.tranObj = UpRightAnchor;
        curve02.curveObj = CurveLibrary.Instance.curve06;
        curve02.timeObj = 0.7f;
        curve02.fromValue = 150;
        curve02.toValue = -150;
        MoveAnchorByTop(curve02);

        CurveInfo curve03;
        curve03 = new CurveInfo();
        curve03.tranObj = UpLeftAnchor;
        curve03.curveObj = CurveLibrary.Instance.curve06;
        curve03.timeObj = 0.7f;
        curve03.fromValue = 150;
        curve03.toValue = -130;
        MoveAnchorByTop(curve03);

        CurveInfo curve04;
        curve04 = new CurveInfo();
        curve04.tranObj = _mask;
        curve04.timeObj = 0.4f;
        curve04.fromValue = 0;
        curve04.toValue = 0.4f;
        PlayAlphaByCurve(curve04);
    }
    /// <summary>
    /// Reverses the opening values with shorter times. The 0.4 s panel move is the longest part,
    /// which is why the hide calls wait 0.4 s.
    /// </summary>
    private void PlayCloseAnimation()
    {
        CurveInfo curve01;
        curve01 = new CurveInfo();
        curve01.tranObj = _transform;
        curve01.curveObj = CurveLibrary.Instance.curve07;
        curve01.timeObj = 0.4f;
        curve01.fromValue = 0;
        curve01.toValue = 1050;
        MoveVerticalTran(curve01);

        CurveInfo curve02;
        curve02 = new CurveInfo();
        curve02.tranObj = UpRightAnchor;
        curve02.curveObj = CurveLibrary.Instance.curve07;
        curve02.timeObj = 0.3f;
        curve02.fromValue = -150;
        curve02.toValue = 150;
        MoveAnchorByTop(curve02);

        CurveInfo curve03;
        curve03 = new CurveInfo();
        curve03.tranObj = UpLeftAnchor;
        curve03.curveObj = CurveLibrary.Instance.curve07;
        curve03.timeObj = 0.3f;
        curve03.fromValue = -130;
        curve03.toValue = 150;
        MoveAnchorByTop(curve03);

        CurveInfo curve04;
        curve04 = new CurveInfo();
        curve04.tranObj = _mask;
        curve04.timeObj = 0.2f;
        curve04.fromValue = 0.4f;
        curve04.toValue = 0;
        PlayAlphaByCurve(curve04);
    }
}
