/*
 * Lists the friend messages held by the map panel passed in on open, one row per message in a
 * grid, and returns to the map panel on close. Open stores the map panel and builds a
 * MessageComponent for each message, skipping "Send:Key" messages unless an area is being locked.
 * Each row gets a back-reference so it can remove itself through DeleteMessage. Close destroys
 * every remaining row, hides the empty label and asks the map panel to fetch its mail again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessagePanel : GameBasePanel
{
    public Transform _closeButton;
    public UIGrid _messGrid;
    public TextMeshProController noneLabel;

    /// <summary>
    /// Holds only rows that still exist, because DeleteMessage and ClearMessages remove entries as
    /// they destroy them.
    /// </summary>
    private List<MessageComponent> _conList;
    /// <summary>
    /// Set in Open from info.obj; CreateMessage reads its messages and key count, and Close calls
    /// its GetMapMail.
    /// </summary>
    private MapPanel _mapPanel;

    protected override void Awake()
    {
        base.Awake();
        _conList = new List<MessageComponent>();

        UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
    }
    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (_closeButton.gameObject == go)
        {
            if(!canClickOrDrag)
            {
                return;
            }
            // canClickOrDrag comes from the base panel and is cleared before closing, so a second
            // tap during the switch is ignored.
            canClickOrDrag = false;
            CloseHandle(go);
        }
    }

    public override void Open(WindowInfo info)
    {
        base.Open(info);

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));

        _mapPanel = info.obj as MapPanel;

        CreateMessage();
    }

    private void CloseHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        PanelController.HidePanel(UIPanelEnum.MessagePanel);

        WindowInfo windowInfo = new WindowInfo();
        windowInfo.parentPanel = UIPanelEnum.MessagePanel;
        PanelController.DisplayPanel(UIPanelEnum.MapPanel, windowInfo);
    }
    private void CreateMessage()
    {
        if (_mapPanel.friendsMessages != null && _mapPanel.friendsMessages.Length > 0)
        {
            object[] mails = _mapPanel.friendsMessages;
            if (mails != null && mails.Length > 0)
            {
                // i counts only rows actually created, so skipped messages leave no gap in the
                // names MessageComponent_0, MessageComponent_1 and so on.
                int i = 0;
                var mailObj = GameObjectUtil.LoadGameObject("Component/MessageComponent");

                //警报 此处清理请求列表，未加载的不加载了
                ConnectionCenter.GetInstance().ClearPicRequestList();
                
                foreach (var dic in mails)
                {
                    object temp;

                    Dictionary<string, object> mail = dic as Dictionary<string, object>;                   

                    // A message whose "data" string starts with the fields "Send" and "Key" gets a
                    // row only while TileGameManager.Instance.lockingArea is true. Messages of any
                    // other kind, or with no "data" entry, always get a row.
                    if (mail.TryGetValue("data", out temp))
                    {
                        string msg = temp as string;
                        string[] dataArray = msg.Split(':');
                        if (dataArray[0] == "Send" && dataArray[1] == "Key")
                        {
                            if (!TileGameManager.Instance.lockingArea)
                            {
                                continue;
                            }
                        }
                    }


                    MessageComponent _messComponent = GameObjectUtil.InstantiateObject(mailObj).GetComponent<MessageComponent>();
                    _messComponent.transform.name = "MessageComponent_" + i;
                    _messComponent.transform.parent = _messGrid.transform;
                    _messComponent.transform.localScale = Vector3.one;
                    // mPanel lets the row call DeleteMessage on this panel when it is removed.
                    _messComponent.mPanel = this;
                    _messComponent.SetMessage(mail);
                    _conList.Add(_messComponent);

                    i++;
                }
            }
            else
            {
                noneLabel.IsOpen = true;
            }

            // Key messages are subtracted from the total. For example, 3 messages with keyCount 3
            // gives 0, so the empty label opens.
            if(_mapPanel.friendsMessages != null && (_mapPanel.friendsMessages.Length - _mapPanel.keyCount) <= 0)
            {
                noneLabel.IsOpen = true;
            }
            
        }
        else
        {
            noneLabel.IsOpen = true;
        }

        _messGrid.Reposition();
    }
    public void DeleteMessage(MessageComponent mc)
    {
        if (_conList != null && _conList.Count > 0)
        {
            _conList.Remove(mc);
            Destroy(mc.gameObject);
        }

        if (_conList == null || _conList.Count <= 0 )
        {
            if (noneLabel != null)
            {
                noneLabel.IsOpen = true;
            }
        }

        // Unity destroys the object only at the end of the frame. Repositioning one frame later
        // keeps the grid from laying out the removed row.
        ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
        {
            if (_messGrid != null)
            {
                _messGrid.Reposition();
            }
        });
    }

    /// <summary>
    /// Leaves the list empty and the label hidden, so the next Open starts with no rows.
    /// </summary>
    private void ClearMessages(List<MessageComponent> _Com)
    {
        for (int i = 0; i < _Com.Count; i++)
        {
            DestroyObject(_Com[i].gameObject);
        }
        _Com.Clear();
        noneLabel.IsOpen = false;
    }

    public override void Close()
    {
        ClearMessages(_conList);
        // The rows are cleared before the map panel is asked to refresh its mail.
        _mapPanel.GetMapMail();

        base.Close();
    }

}
