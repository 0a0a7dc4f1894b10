/*
 * Asks the player to confirm leaving: inside a level scene Yes returns to the map, elsewhere it
 * quits the application. Open and NoHandle both check for the "UITest" scene with none of a fixed
 * list of panels open; then Open sends OnOpenLeavePanel and No reopens MapPanel. In a "Lv_" scene
 * Open freezes tile input and No releases it, so the two stay paired. Taps pass through
 * EventButtonGroup, which clears canClickOrDrag so only one answer is accepted.
 */
using UnityEngine;
/**
 * 返回地图确定界面
 * */ 
public class SureLeavePanel : GameBasePanel {	
	//确认文本
	public TextMeshProController desLabel;
	public Transform _yesButton;
	public Transform _noButton;
	
	protected override void Awake ()
	{
		base.Awake ();		
		// Both buttons share the same click and drag handlers; EventButtonGroup tells them apart
		// by their GameObject.
		UIEventListener.Get(_yesButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_yesButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(_noButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_noButton.gameObject).onDrag += OnDragEvent;		
	}
	
	protected override  void EventButtonGroup (GameObject go)
	{
		if (go == null) {
			return ;	
		}
		
		if(_yesButton.gameObject == go)
		{
			if(!canClickOrDrag)	
				return;
			canClickOrDrag = false;
			YesHandle(go);
		}
		else if(_noButton.gameObject == go)
		{
			if(!canClickOrDrag)	
				return;
			canClickOrDrag = false;
			NoHandle(go);
		}
	}
	
	public override void Open (WindowInfo info)
	{
		base.Open (info);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		// This check matches the one in NoHandle, so both methods take the same branch for the
		// same screen state.
		if(Application.loadedLevelName == "UITest" 
			&& ! PanelController.HasPanelOpened(UIPanelEnum.LevelInfoPanel)
			&& ! PanelController.HasPanelOpened(UIPanelEnum.SureBuyPanel)
			&& ! PanelController.HasPanelOpened(UIPanelEnum.ShopPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.RemoveAdsPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.BuyAreaPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.BackpackPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.SureUsePanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.ClearancePanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.TipsforBuyCoinPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.UpdateVersionPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.GiftPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.MessagePanel)
		    )
		{
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnOpenLeavePanel);
			desLabel.text = Language.Get("SureLeavePanel.Label.SureToLeavePanel");
	    }
		else if(Application.loadedLevelName.Contains("Lv_"))
		{
			desLabel.text = Language.Get("SureLeavePanel.Label.SureToBackToMap");
			// Tiles stay frozen while the question is up; No sets the state back to None.
			TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
		}
		else
		{
			desLabel.text = Language.Get("SureLeavePanel.Label.SureToLeavePanel");
		}
	}	
	
	private void YesHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		// Yes in a level hides this panel and sends OnEscapeToMap; anywhere else it runs
		// GameManager's quit routine before Application.Quit.
		if(Application.loadedLevelName.Contains("Lv_"))
		{
			PanelController.HidePanel(UIPanelEnum.SureLeavePanel);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnEscapeToMap);
		}
		else
		{
			GameManager.Instance().OnApplicationQuiting();
			Application.Quit();
		}
	}
	
	private void NoHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		if(Application.loadedLevelName == "UITest" 
			&& ! PanelController.HasPanelOpened(UIPanelEnum.LevelInfoPanel)
			&& ! PanelController.HasPanelOpened(UIPanelEnum.SureBuyPanel)
			&& ! PanelController.HasPanelOpened(UIPanelEnum.ShopPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.RemoveAdsPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.BuyAreaPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.BackpackPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.SureUsePanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.ClearancePanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.TipsforBuyCoinPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.UpdateVersionPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.GiftPanel)
		    && ! PanelController.HasPanelOpened(UIPanelEnum.MessagePanel)
		    )
		{
			WindowInfo winInfo = new WindowInfo();
			winInfo.parentPanel = UIPanelEnum.SureLeavePanel;
			PanelController.DisplayPanel(UIPanelEnum.MapPanel,winInfo);
	    }
		else if(Application.loadedLevelName.Contains("Lv_"))
		{
			TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
		}
		// The panel is hidden on every No, whichever branch ran.
		PanelController.HidePanel(UIPanelEnum.SureLeavePanel);
	}

	public override void Close ()
	{
		base.Close ();
	}
}
