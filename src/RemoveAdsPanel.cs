/*
 * Offers a purchase that turns ads off, a restore of earlier purchases, and a close that returns
 * to the map panel. Awake takes the coin-config product whose type is "maplevel" as the product to
 * buy or restore. When the store reports success, both buy and restore send an "rmads" = "1"
 * request and set ConnectionManager.Instance.advEnabled to false. Buy and restore each use their
 * own flag to block repeat taps, and only a failed store result clears that flag again. Open
 * resets both flags and hides the exception popup.
 */
using System.Collections.Generic;
using UnityEngine;

// 去广告界面
public class RemoveAdsPanel : GameBasePanel
{
    public Transform removeButton;
    public Transform restoreButton;
    public Transform closeButton;
    public ExceptionTran exceptionTran;

    /// <summary>
    /// Stays a new, empty CoinProperty when no coin config is loaded or no entry has type
    /// "maplevel".
    /// </summary>
    private CoinProperty _itemData = new CoinProperty();

    private bool canDeleteAd = true;
    private bool canRestore = true;

    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get(removeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(removeButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(restoreButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(restoreButton.gameObject).onDrag += OnDragEvent;

        UIEventListener.Get(closeButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(closeButton.gameObject).onDrag += OnDragEvent;

        List<CoinProperty> list = new List<CoinProperty>();

        if (GameManager.Instance().ItemSystem.HasGetCoinConfig())
        {
            list = GameManager.Instance().ItemSystem.GetCoinPropertyList();

            // The loop does not break, so if several entries have type "maplevel", the last one is
            // used.
            foreach (CoinProperty item in list)
            {
                if (item.type == "maplevel")
                {
                    _itemData = item;
                }
            }
            
        } 

    }
    protected override void EventButtonGroup(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        // Remove and restore are guarded by their own flags. Only close uses the shared
        // canClickOrDrag.
        if (removeButton.gameObject == go)
        {
            RemoveHandle(go);
        }
        else if (restoreButton.gameObject == go)
        {
            RestoreHandle(go);
        }
        else if (closeButton.gameObject == go)
        {
            if (!canClickOrDrag)
            {
                return;
            }
            canClickOrDrag = false;
            CloseHandle(go);
        }
    }

    public override void Open(WindowInfo info)
    {
        base.Open(info);

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
        // A successful purchase or restore leaves its flag false, so reopening the panel is what
        // makes the buttons respond again.
        canDeleteAd = true;
        canRestore = true;
        WidgetEnable(exceptionTran.transform, false);
    }

	private void RemoveHandle(GameObject go)
	{
        if (!canDeleteAd)
        {
            return;
        }
        // The flag is set before the advEnabled check. Once ads are already off, the button does
        // nothing until the panel is reopened.
        canDeleteAd = false;

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

		if (!ConnectionManager.Instance.advEnabled)
		{
			return;
		}

		// Hides any popup still playing so the result of this purchase can show its own.
		if (isExcPlaying)
		{
			CloseExcepDirectly (exceptionTran);
		}

        // On PURCHASED, the server is told, ads are marked off and the map panel is shown. Any
        // other result, or a null result, re-enables the button and plays BuyFailed.
        StoreManager.GetInstance().PurchaseItem(_itemData.id, x =>
        {
            if (x != null && x.result == PurchaseResultEnum.PURCHASED)
            {
                Dictionary<string, string> hash = new Dictionary<string, string>();
                hash.Add("rmads", "1");
                ConnectionManager.Instance.SentDeleteAdvRequest(hash);
                // With advEnabled false, later taps on either button return before contacting the
                // store.
                ConnectionManager.Instance.advEnabled = false;

                PanelController.HidePanel(UIPanelEnum.RemoveAdsPanel);

                WindowInfo windowInfo = new WindowInfo();
                windowInfo.parentPanel = UIPanelEnum.RemoveAdsPanel;
                PanelController.DisplayPanel(UIPanelEnum.MapPanel, windowInfo);

                Debug.Log("PURCHASED");
            }
            else
            {
                canDeleteAd = true;
                PlayException(exceptionTran, ExceptionEnum.BuyFailed);
                Debug.Log("BuyFailed");
            }
        });
    }

    private void RestoreHandle(GameObject go)
    {
        if (!canRestore)
        {
            return;
        }
        canRestore = false;

        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

        if (!ConnectionManager.Instance.advEnabled)
        {
            return;
        }

        // A restore counts only when the store reports PURCHASED and its list of ids contains
        // _itemData.id. For example, a list holding only other product ids gives RestoreFailed and
        // re-enables the button.
        StoreManager.GetInstance().RestoreTransactions(x =>
        {
            if (x != null && x.result == PurchaseResultEnum.PURCHASED)
            {
                if (x.id != null && x.id.Count > 0)
                {
                    if (x.id.Contains(_itemData.id))
                    {
                        Dictionary<string, string> hash = new Dictionary<string, string>();
                        hash.Add("rmads", "1");
                        ConnectionManager.Instance.SentDeleteAdvRequest (hash);
                        ConnectionManager.Instance.advEnabled = false;

                        // Unlike a purchase, a successful restore keeps the panel open and shows
                        // RestoreSuccess, with canRestore left false.
                        PlayException(exceptionTran, ExceptionEnum.RestoreSuccess);
                        Debug.Log(_itemData.id + " ----------> restored: ");
                    }
                    else
                    {
                        canRestore = true;
                        PlayException(exceptionTran, ExceptionEnum.RestoreFailed);
                    }
                }
                else
                {
                    canRestore = true;
                    PlayException(exceptionTran, ExceptionEnum.RestoreFailed);
                }
            }
            else
            {
                canRestore = true;
                PlayException(exceptionTran, ExceptionEnum.RestoreFailed);
            }
        });
    }

	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

		PanelController.HidePanel(UIPanelEnum.RemoveAdsPanel);
        
        WindowInfo windowInfo = new WindowInfo();
        windowInfo.parentPanel = UIPanelEnum.RemoveAdsPanel;
        PanelController.DisplayPanel(UIPanelEnum.MapPanel, windowInfo);
    }

    public override void Close()
    {
		// Stops a running popup so it does not carry over to the next opening.
		if (isExcPlaying)
		{
			CloseExcepDirectly (exceptionTran);
		}

        base.Close();
    }
}
