/*
 * Shown when a level is lost, this panel offers a paid continue using one item, or giving up. Open
 * slides the panel in, fades the mask in and records the item type from WindowInfo. It shows that
 * item's texture and collects the "resurrectionlevel" coin offers. Continue picks an offer by item
 * type and buys it through StoreManager. On success it grants and uses the item plus three
 * hammers, then slides out. Give up slides the other way and ends the game after the slide. Close
 * resets the game state to None.
 */
using UnityEngine;
using System.Collections.Generic;

public class FailureReasonPanel : GameBasePanel {

    public TextMeshProController _tipsLabel;

    public UITexture _texture;

    public Transform _continueButton;

    public Transform _giveUpButton;

    public Transform _mask;

    /// <summary>
    /// Cleared when a purchase request starts and set back at the end of its callback, whatever
    /// result arrives, so only one request is pending at a time.
    /// </summary>
    private bool canPurchase = true;

    private ItemType _itemType;

    private ItemProperty _itemData;

    /// <summary>
    /// Filled in Open with the coin offers of type "resurrectionlevel", and ContinueHandle searches
    /// it for the offer that matches the item type.
    /// </summary>
    private List<CoinProperty> _coinPropertyList;

    private WindowInfo _parentInfo;

    protected override void Awake()
    {
        base.Awake();

        _coinPropertyList = new List<CoinProperty>();

        UIEventListener.Get(_continueButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_continueButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(_giveUpButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_giveUpButton.gameObject).onDrag += OnDragEvent;
    }

    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null) return;

        // Unlike give up, continue neither checks nor clears canClickOrDrag, so repeat presses are
        // held off only by canPurchase inside ContinueHandle.
        if (_continueButton.gameObject == go)
        {
            ContinueHandle(go);
        }
        else if (_giveUpButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            GiveUpHandle(go);
        }
    }

    public override void Open(WindowInfo info)
    {
        base.Open(info);
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));

        // The panel slides from 1050 to 0 over 0.7 s on curve06 while the mask alpha rises to 0.4
        // over 0.4 s. Both exit paths reverse these values.
        CurveInfo curveInfo = new CurveInfo();
        curveInfo.tranObj = _transform;
        curveInfo.curveObj = CurveLibrary.Instance.curve06;
        curveInfo.timeObj = 0.7f;
        curveInfo.fromValue = 1050f;
        curveInfo.toValue = 0;
        MoveVerticalTran(curveInfo);

        CurveInfo maskInfo = new CurveInfo();
        maskInfo.tranObj = _mask;
        maskInfo.timeObj = 0.4f;
        maskInfo.fromValue = 0f;
        maskInfo.toValue = 0.4f;
        PlayAlphaByCurve(maskInfo);

        _parentInfo = info;

        _itemType = info.itemType;

        // The item type passed in WindowInfo chooses which item property's texture the panel
        // shows.
        _itemData = GameManager.Instance().ItemSystem.GetItemPropertyByType(_itemType);
        _texture.mainTexture = ConfigContext.Instance.GetTexture2D(_itemData.texture);

        _tipsLabel.text = Language.Get("FailureReasonPanel.Label.YouLoseAndTry");

        // If the coin config has not been loaded, no offers are collected and continue finds no
        // matching offer.
        if (GameManager.Instance().ItemSystem.HasGetCoinConfig())
        {
            List<CoinProperty> cppl = GameManager.Instance().ItemSystem.GetCoinPropertyList();
            foreach (CoinProperty cp in cppl)
            {
                if (cp.type == "resurrectionlevel")
                {
                    _coinPropertyList.Add(cp);
                }
            }
        }
    }

    private void ContinueHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        // FiveMoreSteps maps to p_id "2" and ResurrectionInGame to p_id "1". The loops do not
        // break, so the last matching entry in the list is the one used.
        CoinProperty _coinPro = new CoinProperty();
        if (_itemType == ItemType.FiveMoreSteps)
        {
            foreach (CoinProperty cp in _coinPropertyList)
            {
                if (cp.p_id == "2")
                {
                    _coinPro = cp;
                }
            }
        }
        else if (_itemType == ItemType.ResurrectionInGame)
        {
            foreach (CoinProperty cp in _coinPropertyList)
            {
                if (cp.p_id == "1")
                {
                    _coinPro = cp;
                }
            }
        }

        Debug.Log("~~~coin id~~~ " + _coinPro.id);

        // When canPay is false, no purchase is attempted and the customer service panel opens
        // instead.
        if (GameConfigManager.Instance.canPay)
        {
            // canPurchase is cleared before the request, so presses made while the store is
            // working are ignored.
            if (_coinPro.id != string.Empty && canPurchase)
            {
                canPurchase = false;
                StoreManager.GetInstance().PurchaseItem(_coinPro.id, (PurchaseResultData result) =>
                {
                    switch (result.result)
                    {
                        case PurchaseResultEnum.PURCHASED:
                            // A purchase grants one of the item and three hammers locally without
                            // sending to the server. The bought item is then used straight away in
                            // game; both branches do the same thing for their type.
                            GameManager.Instance().ItemSystem.AddItemNotSentServer(_itemType, 1);
                            GameManager.Instance().ItemSystem.AddItemNotSentServer(ItemType.Hammer, 3);

                            if (_itemType == ItemType.FiveMoreSteps)
                            {
                                ItemStateDate date = new ItemStateDate();
                                date.useInGame = true;
                                GameManager.Instance().ItemSystem.UseItem(_itemType, date);
                            }
                            else if (_itemType == ItemType.ResurrectionInGame)
                            {
                                ItemStateDate date = new ItemStateDate();
                                date.useInGame = true;
                                GameManager.Instance().ItemSystem.UseItem(_itemType, date);
                            }

                            // Both item types get a refresh message so their in-game counters show
                            // the new amounts.
                            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshGameItem, _itemType);
                            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshGameItem, ItemType.Hammer);
                            StatisticsManager.Instance.LogBoosterPurchasedByMoney(_coinPro.name, _coinPro.price);

                            // On success the panel slides up from 0 to 1050 over 0.6 s on curve07
                            // and the mask fades back to 0. The hide is scheduled to match the 0.6
                            // s slide.
                            CurveInfo curveInfo = new CurveInfo();
                            curveInfo.tranObj = _transform;
                            curveInfo.curveObj = CurveLibrary.Instance.curve07;
                            curveInfo.timeObj = 0.6f;
                            curveInfo.fromValue = 0f;
                            curveInfo.toValue = 1050f;
                            MoveVerticalTran(curveInfo);

                            CurveInfo maskInfo = new CurveInfo();
                            maskInfo.tranObj = _mask;
                            maskInfo.timeObj = 0.4f;
                            maskInfo.fromValue = 0.4f;
                            maskInfo.toValue = 0f;
                            PlayAlphaByCurve(maskInfo);

                            ScheduledTaskManager.main.WaitFor(0.6f).Then(() =>
                            {
                                PanelController.HidePanel(UIPanelEnum.FailureReasonPanel);
                            });
                            break;
                        // A failed purchase leaves the panel open, so the player can press
                        // continue again or give up.
                        case PurchaseResultEnum.FAILED:
                            break;
                    }

                    canPurchase = true;

                });
            }
        }
        else
        {
            PanelController.DisplayPanel(UIPanelEnum.CustomerServicePanel);
        }
    }

    private void GiveUpHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        // Giving up slides the panel down to -1050 on curve10 instead of up.
        CurveInfo curveInfo = new CurveInfo();
        curveInfo.tranObj = _transform;
        curveInfo.curveObj = CurveLibrary.Instance.curve10;
        curveInfo.timeObj = 0.6f;
        curveInfo.fromValue = 0f;
        curveInfo.toValue = -1050f;
        MoveVerticalTran(curveInfo);

        CurveInfo maskInfo = new CurveInfo();
        maskInfo.tranObj = _mask;
        maskInfo.timeObj = 0.4f;
        maskInfo.fromValue = 0.4f;
        maskInfo.toValue = 0f;
        PlayAlphaByCurve(maskInfo);

        ScheduledTaskManager.main.WaitFor(0.6f).Then(() =>
        {
            // After the 0.6 s slide, inUsingItem is cleared and the game is ended with false
            // before the panel is hidden.
            ConditionManager.Instance.inUsingItem = false;
            ConditionManager.Instance.EndGameDirectly(false);
            PanelController.HidePanel(UIPanelEnum.FailureReasonPanel);
        });
    }

    public override void Close()
    {
        // The game state is reset to None on every close, whether the player continued or gave up.
        TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
        base.Close();
    }
}
