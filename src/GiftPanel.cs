/*
 * This panel lists the level gift items held in TileGameManager.levelgiftList. Open scales the
 * panel in with curve05 over 0.5 s and keeps the label hidden until that animation ends. ShowGift
 * clones one row prefab per gift under a UITable and lays the table out shortly after. The rows
 * are tracked in a list so Close can destroy them. Closing a panel that was opened from MapPanel
 * reopens MapPanel, passing GiftPanel as its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftPanel : GameBasePanel {

    public Transform _closeButton;

    public UITable _giftTable;

    public TextMeshProController _giftLabel;

    /// <summary>
    /// Rows are added in ShowGift and removed only in Close, which destroys each row's GameObject
    /// and empties the list.
    /// </summary>
    private List<LevelItemComponent> _levelGiftComponentList;

    /// <summary>
    /// This default instance lets CloseHandle read parentPanel even before Open has stored the real
    /// info.
    /// </summary>
    private WindowInfo _winInfo = new WindowInfo();

    protected override void Awake()
    {
        base.Awake();

        _levelGiftComponentList = new List<LevelItemComponent>();

        UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;


        // The label stays hidden from the start, and Open shows it again once the 0.5 s scale-in
        // has finished.
        _giftLabel.IsOpen = false;
    }

    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null) return;
        if (_closeButton.gameObject == go)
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
        _winInfo = info;

        CurveInfo curveInfo = new CurveInfo();
        curveInfo.tranObj = _transform;
        curveInfo.curveObj = CurveLibrary.Instance.curve05;
        curveInfo.timeObj = 0.5f;
        PlayCurveByScale(curveInfo);

        _giftLabel.IsOpen = false;

        // The null check uses Unity's overloaded ==, so the callback does nothing if the label was
        // destroyed during the 0.5 s wait.
        ScheduledTaskManager.main.WaitFor(0.5f).Then(() =>
        {
            if (_giftLabel != null)
            {
                _giftLabel.IsOpen = true;
            }
        });

        ShowGift();
    }

    private void ShowGift()
    {
        // A null or empty gift list creates no rows and skips the table reposition.
        if (TileGameManager.Instance.levelgiftList == null
            || TileGameManager.Instance.levelgiftList.Count <= 0)
        {
            return;
        }

        // The prefab is loaded once and cloned for each gift. Each clone is reparented under the
        // table, and its local scale is reset to one because assigning transform.parent keeps the
        // world scale.
        Transform tran = GameObjectUtil.LoadGameObject("Component/LevelGiftShowComponent");

        foreach (ItemProperty ip in TileGameManager.Instance.levelgiftList)
        {
            LevelItemComponent levelComponent = GameObjectUtil.InstantiateObject(tran).GetComponent<LevelItemComponent>();
            levelComponent.transform.parent = _giftTable.transform;
            levelComponent.transform.localScale = Vector3.one;
            levelComponent.SetGiftInfo(ip);
            _levelGiftComponentList.Add(levelComponent);
        }

        // The table lays out its children 0.15 s later, after the new rows have had frames to set
        // themselves up.
        ScheduledTaskManager.main.WaitFor(0.15f).Then(() =>
        {
            _giftTable.Reposition();
        });
    }

    private void CloseHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        PanelController.HidePanel(UIPanelEnum.GiftPanel);
        // MapPanel is redisplayed only when the gift panel was opened from MapPanel, and it
        // receives a new WindowInfo naming GiftPanel as its parent.
        if (_winInfo.parentPanel == UIPanelEnum.MapPanel)
        {
            WindowInfo winInfo = new WindowInfo();
            winInfo.parentPanel = UIPanelEnum.GiftPanel;
            PanelController.DisplayPanel(UIPanelEnum.MapPanel, winInfo);
        }
    }

    private void ClearLevelGiftItems(List<LevelItemComponent> _Com)
    {
        for (int i = 0; i < _Com.Count; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, but the list is cleared at
            // once so the next Open starts empty.
            Destroy(_Com[i].gameObject);
        }
        _Com.Clear();
    }

    public override void Close()
    {
        ClearLevelGiftItems(_levelGiftComponentList);
        base.Close();
    }
}
