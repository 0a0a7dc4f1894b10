/*
 * Asks whether to go buy coins: yes opens the shop, and no returns to the map for some parents.
 * Open keeps the WindowInfo it was given, which both handlers and Close read, and blocks tile
 * moves one frame later.
 */
using UnityEngine;

public class TipsforBuyCoinPanel:GameBasePanel
{
    // Buttons
    public Transform _yesButton;
    public Transform _noButton;
    public Transform _closeButton;

    private WindowInfo _windowInfo;
    #region Panel
    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(_yesButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_yesButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(_noButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_noButton.gameObject).onDrag += OnDragEvent;
        UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
    }
    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null) return;
        if (_yesButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            YesHandle(go);
        }
        else if (_noButton.gameObject == go || _closeButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            NoHandle(go);
        }
    }
    public override void Open(WindowInfo info)
    {
        base.Open(info);
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
        _windowInfo = info;
        // The state change is applied on the next frame rather than during Open.
        ScheduledTaskManager.main.WaitForFrame(1).Then(() =>{
            TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
        });
    }
    #endregion
    #region Handle
    private void YesHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        PanelController.HidePanel(UIPanelEnum.TipsforBuyCoinPanel);
        // The same WindowInfo is passed on, so the shop sees the parent that opened this panel.
        PanelController.DisplayPanel(UIPanelEnum.ShopPanel, _windowInfo);
    }
    private void NoHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        PanelController.HidePanel(UIPanelEnum.TipsforBuyCoinPanel);
        // Only these four parents lead back to the map; for any other parent the panel just hides.
        if (_windowInfo.parentPanel == UIPanelEnum.BuyAreaPanel ||
               _windowInfo.parentPanel == UIPanelEnum.BackpackPanel ||
               _windowInfo.parentPanel == UIPanelEnum.ShopPanel
               ||_windowInfo.parentPanel == UIPanelEnum.LevelInfoPanel)
        {
            WindowInfo info = new WindowInfo();
            info.parentPanel = UIPanelEnum.TipsforBuyCoinPanel;
            PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);  
        }
        else if (_windowInfo.parentPanel == UIPanelEnum.FailureReasonPanel)
        {
        }
    }
    #endregion
    public override void Close()
    {
        if(_windowInfo.parentPanel == UIPanelEnum.MenuPanel)
        {
            // When opened from the menu, the tile block set in Open is lifted on close by
            // resetting the game state to None.
            TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
        }
        base.Close();
    }
}
