/*
 * Tells the player a newer version exists and picks between two messages by comparing only the
 * first dot-separated part of the local and remote version strings. Closing lets the daily panel
 * open.
 */
using UnityEngine;

public class UpdateVersionPanel:GameBasePanel
{
    // Buttons
    public Transform _closeButton;
    // Labels
    public TextMeshProController _descriptionLabel;
    #region Panel
    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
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

        string localVersion = GameConfigManager.Instance.GetLocalVersion();
        string remoteVersion = GameConfigManager.Instance.GetRemoteVersion();
        string[] localNumbers = localVersion.Split(new char[]{'.'});
        string[] remoteNumbers = remoteVersion.Split(new char[]{'.'});

        // Parts are compared as strings: "2.1.0" against "3.0.0" gives the must-update text, and
        // "2.1.0" against "2.4.0" gives the need-update text. Both texts include the remote
        // version.
        if(localNumbers[0] != remoteNumbers[0] )
        {
            _descriptionLabel.text = Language.Get<string>("UpdateVersionPanel.Label.MustDescription", remoteVersion);
        }
        else
        {
            _descriptionLabel.text = Language.Get<string>("UpdateVersionPanel.Label.NeedDescription", remoteVersion);
        }
    }
    #endregion
    #region Handle
    private void CloseHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        PanelController.HidePanel(UIPanelEnum.UpdateVersionPanel);
        // Sent after hiding, with no payload, so the daily panel may open.
        NotifyUtil.SendNotifyToUI(UIMessageEnum.OnDailyPanelCanOpen, null);
    }
    #endregion
    public override void Close()
    {
        base.Close();
    }
}
