/*
 * A popup offers three choices, each reached through a button wired in Awake: use the FB data,
 * keep the local data, or cancel. Open plays the window sound and fills the three labels from
 * language keys. EventButtonGroup checks which of the three buttons was hit and calls its handler.
 * The two choice handlers hide the panel, turn on the loading effect and hand off to
 * ConnectionManager. The close handler instead sends a cancel message to the UI.
 */
using UnityEngine;

public class DataRemindPanel : GameBasePanel {

    public Transform fbButton;

    public Transform localButton;

    public Transform closeButton;

    public TextMeshProController _desLabel;

    public TextMeshProController yesLabel;

    public TextMeshProController noLabel;

    protected override void Awake()
    {
        base.Awake();

        // Each button sends both click and drag to the base-class handlers, and the panel's own
        // choice logic sits in EventButtonGroup.
        UIEventListener.Get(fbButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(fbButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(localButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(localButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(closeButton.gameObject).onDrag += OnDragEvent;
    }

    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null) return;
        if (fbButton.gameObject == go)
        {
            // Every branch checks and clears the shared canClickOrDrag flag, so further presses on
            // any of the three buttons do nothing while it stays false.
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            FBHandle(go);
        }
        else if (localButton.gameObject == go)
        {
            if (!canClickOrDrag) return;
            canClickOrDrag = false;
            LocalHandle(go);
        }
        else if (closeButton.gameObject == go)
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
        // The labels are reset on every Open, so they follow whatever language is active each time
        // the panel is shown.
        _desLabel.text = Language.Get("DataRemindPanel.Label.DataToCombin");
        yesLabel.text = Language.Get("DataRemindPanel.Label.UseFB");
        noLabel.text = Language.Get("DataRemindPanel.Label.UseLocal");
    }

    private void FBHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        // FBHandle and LocalHandle differ only in their last call, ToUseFBData versus
        // ToSetUuidDataToFB. Both hide the panel and start the loading effect before the request
        // is made.
        PanelController.HidePanel(UIPanelEnum.DataRemindPanel);
        NotifyUtil.SendNotifyToUI(UIMessageEnum.OnSetLoadingEffect, true);
        ConnectionManager.Instance.ToUseFBData();
    }

    private void LocalHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        PanelController.HidePanel(UIPanelEnum.DataRemindPanel);
        NotifyUtil.SendNotifyToUI(UIMessageEnum.OnSetLoadingEffect, true);
        ConnectionManager.Instance.ToSetUuidDataToFB();
    }

    private void CloseHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        // Cancelling sends OnCancelDataCombin with false and starts no loading effect, unlike the
        // two choice buttons.
        NotifyUtil.SendNotifyToUI(UIMessageEnum.OnCancelDataCombin, false);
        PanelController.HidePanel(UIPanelEnum.DataRemindPanel);
    }

    public override void Close()
    {
        base.Close();
    }
}
