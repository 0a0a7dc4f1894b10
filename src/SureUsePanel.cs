/*
 * Confirms use of one item in a panel that slides in from the left, then spends or hands off the
 * item depending on its type and the panel that opened it. Open records the item type, parent
 * panel and level id that the handlers read later, and decides which buttons show. Each click
 * passes through EventButtonGroup, which clears canClickOrDrag before calling a handler, so
 * further clicks are ignored until something sets it back. The ask handler and the full-energy
 * case set it back themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class SureUsePanel:GameBasePanel
{
    // Buttons
    public Transform _closeButton;
    public Transform _useButton;
    public Transform askRequestButton;
    // Labels
    public TextMeshProController _useLabel;
    public UITexture _itemTexture;
    public TextMeshProController _descriptionLabel;
    public ExceptionTran exceptionTran;

    // Item Type
    private ItemType _itemType;
    /// <summary>
    /// Panel that opened this one; steers both UseHandle and CloseHandle.
    /// </summary>
    private UIPanelEnum _parentPanel;
    /// <summary>
    /// Only set when opened from LevelInfoPanel or LoseTipsPanel; otherwise it keeps whatever an
    /// earlier Open left.
    /// </summary>
    private string _currentID;
    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(_useButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_useButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(askRequestButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(askRequestButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
    }
    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null) return;
        if (_useButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            UseHandle(go);
        }
        else if (askRequestButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            AskRequestHandle(go);
        }
        else if (_closeButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            CloseHandle(go);
        }
    }
    public override void Open(WindowInfo info)
    {
        base.Open(info);
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));

        CurveInfo curveInfo = new CurveInfo();
        curveInfo.tranObj = _transform;
        curveInfo.curveObj = CurveLibrary.Instance.curve06;
        curveInfo.timeObj = 0.6f;
        curveInfo.fromValue = -700;
        curveInfo.toValue = 0;
        // Slides in from x -700 to 0 over 0.6 seconds.
        MoveHorizontalTranByCurve(curveInfo);

        _parentPanel = info.parentPanel;
        if (_parentPanel == UIPanelEnum.LevelInfoPanel || _parentPanel == UIPanelEnum.LoseTipsPanel)
        {
            _currentID = info.id;
        }

        // From the backpack, only the two extra-life items can be used here; from any other parent
        // the use button always shows.
        if (info.parentPanel == UIPanelEnum.BackpackPanel)
        {
            if(info.itemType != ItemType.FiveMoreLife && info.itemType != ItemType.TwityNineMoreLife)
            {
                WidgetEnable(_useButton, false);
            }
            else
            {
                WidgetEnable(_useButton, true);
            }
        }
        else
        {
            WidgetEnable(_useButton, true);
        }
        // The ask button needs all three: a Facebook connection, zero energy, and an extra-life
        // item.
        if (ConnectionManager.Instance.connectFacebookSuc && GameManager.Instance().EnergySystem.GetCurrentEnergyCount() == 0)
        {
            if (info.itemType == ItemType.FiveMoreLife || info.itemType == ItemType.TwityNineMoreLife)
            {
                WidgetEnable(askRequestButton, true);
            }
            else
            {
                WidgetEnable(askRequestButton, false);
            }
        }
        else
        {
            WidgetEnable(askRequestButton, false);
        }

        _itemType = info.itemType;
        // Name, description and picture all come from the item's property record for this type.
        ItemProperty prop = GameManager.Instance().ItemSystem.GetItemPropertyByType(_itemType);
        _useLabel.text = Language.Get (prop.name);
        _descriptionLabel.text = Language.Get(prop.description);
        _itemTexture.mainTexture = ConfigContext.Instance.GetTexture2D(prop.texture);
    }
    private void AskRequestHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        WindowInfo info = new WindowInfo();
        info.parentPanel = UIPanelEnum.SureUsePanel;
        PanelController.DisplayPanel(UIPanelEnum.AskRequestPanel, info);
        // Re-enabled at once because this panel stays open under the ask panel.
        canClickOrDrag = true;
    }
    private void UseHandle(GameObject go)
    {
        SoundManager.PlaySFX (SoundManager.LoadFromGroup("Button"));
        ItemStateDate itemData = new ItemStateDate ();
        if (_itemType == ItemType.FiveMoreLife || _itemType == ItemType.TwityNineMoreLife) 
        {
            // From the level info panel the life item is spent and the level started: both play
            // ids are set and one energy is removed before OnPlayHeart carries the id.
            if (_parentPanel == UIPanelEnum.LevelInfoPanel)
            {
                itemData.useInGame = false;
                GameManager.Instance ().ItemSystem.UseItem (_itemType, itemData);
                ConfigContext.Instance.gameLevelData.curPlayID = _currentID;
                TileGameManager.Instance.currentID = _currentID;
                GameManager.Instance().EnergySystem.RemoveEnergy(1);
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPlayHeart, _currentID);
            }
            else if (_parentPanel == UIPanelEnum.LoseTipsPanel)
            {
                // From the lose tips panel nothing is spent here; the item list is cleared and the
                // level info panel reopens for the current level with this item type.
                TileGameManager.Instance.itemDataList.Clear();
                WindowInfo info = new WindowInfo();
                info.id = TileGameManager.Instance.currentID;
                info.parentPanel = UIPanelEnum.SureUsePanel;
                info.itemType = _itemType;
                PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, info);
            }
            else
            {
                // From any other parent, the item is spent only when energy is not already full.
                if (GameManager.Instance().EnergySystem.IsEnergySpaceFull())
                {
                    FullEnergyTips();
                    // Returning here keeps the panel open, its buttons working, and sends no level
                    // report.
                    canClickOrDrag = true;
                    return;
                }
                itemData.useInGame = false;
                GameManager.Instance().ItemSystem.UseItem(_itemType, itemData);
            }
            // Reports the use with level and star 0, empty scores, and a tools entry of item id
            // and count; an item with id 12 gives "12_1".
            int itemID = GameManager.Instance().ItemSystem.GetItemPropertyByType(_itemType).id;
            Dictionary<string, string> levelInfo = new Dictionary<string, string>();
            levelInfo.Add("level", "0");
            levelInfo.Add("star", "0");
            levelInfo.Add("score", string.Empty);
            levelInfo.Add("score_sum", string.Empty);
            levelInfo.Add("tools", itemID + "_" + 1);
            ConnectionManager.Instance.SentLevelInfoRequest(levelInfo);
        }
        else if (_itemType == ItemType.FiveMoreSteps || _itemType == ItemType.ResurrectionInGame)
        {
            // Extra-step and resurrection items are spent during play; other item types spend
            // nothing, but the panel still closes.
            itemData.useInGame = true;
            GameManager.Instance().ItemSystem.UseItem(_itemType, itemData);
        }
        //close panel
        CurveInfo curveInfo = new CurveInfo();
        curveInfo.tranObj = _transform;
        curveInfo.curveObj = CurveLibrary.Instance.curve07;
        curveInfo.timeObj = 0.4f;
        curveInfo.fromValue = 0;
        curveInfo.toValue = -700;
        // Slides out to x -700 over 0.4 seconds, and the hide below waits the same 0.4 seconds.
        MoveHorizontalTranByCurve(curveInfo);

        ScheduledTaskManager.main.WaitFor(0.4f).Then(() => {
            PanelController.HidePanel(UIPanelEnum.SureUsePanel);
        });
    }
    private void FullEnergyTips()
    {
        PlayException(exceptionTran, ExceptionEnum.FullEnergy);
    }
    private void CloseHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        CurveInfo curveInfo = new CurveInfo();
        curveInfo.tranObj = _transform;
        curveInfo.curveObj = CurveLibrary.Instance.curve10;
        curveInfo.timeObj = 0.6f;
        curveInfo.fromValue = 0f;
        curveInfo.toValue = -1050f;
        // Closing moves the panel down 1050 units over 0.6 seconds instead of sliding it sideways.
        MoveVerticalTran(curveInfo);

        ScheduledTaskManager.main.WaitFor(0.6f).Then(() => {
            ConditionManager.Instance.inUsingItem = false;
            // Resets the position changed by the move, so the next Open's horizontal slide starts
            // from the centre.
            _transform.localPosition = Vector3.zero;
            PanelController.HidePanel(UIPanelEnum.SureUsePanel);
            // Declining an in-game item outside the backpack and level info panels ends the
            // running game directly with false.
            if(_parentPanel != UIPanelEnum.BackpackPanel && _parentPanel != UIPanelEnum.LevelInfoPanel)
            {
                if(_itemType == ItemType.FiveMoreSteps || _itemType == ItemType.ResurrectionInGame)
                {
                    ConditionManager.Instance.EndGameDirectly(false);
                }
            }
        });
    }
    public override void Close()
    {
        base.Close();
    }
}
