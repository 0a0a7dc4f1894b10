/*
 * Runs the window that unlocks a map area, either by paying coins or by asking friends. When it is
 * opened from the map, Open stores the area id and cloud lock and shows how many stars the player
 * has and still needs. Buying costs 8 coins, which are removed locally and reported to the server.
 * The panel then slides away, and after 0.4 s it opens the area, notifies the cloud lock, returns
 * to the map and sends the new area-lock data. With fewer than 8 coins the player is sent to the
 * buy-coins tips panel instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyAreaPanel : GameBasePanel
{

	//field
	public Transform _buyButton;
	public Transform askFriendButton;		//交朋友按钮
	public Transform _closeButton;
	public TextMeshProController _needStarsLabel;
	public TextMeshProController _starsOwnLabel;
	
	public ExceptionTran shareExceptionTran;

    /// <summary>
    /// Filled only by Open when the parent is MapPanel, and passed along with the unlock
    /// notification after a purchase.
    /// </summary>
    private CloudLock _cloudLock;
	//私有属性
	private string _currentID;

	//Base Function
	
	protected override void Awake()
	{
		base.Awake();
		//初始化按钮事件
		UIEventListener.Get(_buyButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_buyButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(askFriendButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(askFriendButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
	}
	
	protected override void EventButtonGroup(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		if(_buyButton.gameObject == go) 
		{
			if (!canClickOrDrag)
			{
				return;
			}
			canClickOrDrag = false;
			BuyHandle(go);
		} else if (askFriendButton.gameObject == go){

			AskFriendHandle(go);

		}else if (_closeButton.gameObject == go) 
		{
			if (!canClickOrDrag)
			{
				return;
			}
			canClickOrDrag = false;
			CloseHandle(go);
		}
	}
	/***************************************/
	/*Public Function*/
	public override void Open(WindowInfo info)
	{
		base.Open(info);

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		
		// From any other parent, _currentID and _cloudLock keep whatever an earlier opening
		// stored.
		if (info.parentPanel == UIPanelEnum.MapPanel)
		{
			//传来的ID给_currentID赋值
			_currentID = info.id;
            _cloudLock = info.cloudLock;
			int curStars = ConfigContext.Instance.GetCurrentStarsSum();
			int targetStars = ConfigContext.Instance.GetTargetStars();
			_starsOwnLabel.text = Language.Get("MapPanel.Label.stars", curStars, targetStars);
			// Needed stars is target minus owned, e.g. 30 target and 22 owned shows 8.
			_needStarsLabel.text = Language.Get<int>("BuyAreaPanel.Label.needStars",targetStars-curStars);
		}


		//check if connected to facebook
		if(!ConnectionManager.Instance.connectFacebookSuc)
		{
			WidgetEnable(askFriendButton, false);
		}
	}
	
	//private Event Handler
	private void BuyHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

			int totalCoins = GameManager.Instance().ItemSystem.GetAllCoin();
			// The 8-coin price is checked and charged locally, e.g. 10 coins leaves 2, and the
			// server request sends the same amount as the negative string "-8".
			if( totalCoins >= 8 )
			{
				GameManager.Instance().ItemSystem.RemoveCoin(8);
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateCoinLabel, null);

				Dictionary<string, string> formData = new Dictionary<string, string>();
				formData.Add("coin", "-8");
				ConnectionManager.Instance.SentAddCoinsRequest(formData);
			}
			else
			{
				// With too few coins the window is hidden and the return skips the slide and
				// unlock below, and canClickOrDrag stays false.
				PanelController.HidePanel(UIPanelEnum.BuyAreaPanel);
				WindowInfo info = new WindowInfo();
				info.parentPanel = UIPanelEnum.BuyAreaPanel;
				info.shopTypeEnum = ShopTypeEnum.Coin;
				PanelController.DisplayPanel(UIPanelEnum.TipsforBuyCoinPanel, info);
				return;
			}



		CurveInfo info0 = new CurveInfo();
		info0.tranObj = _transform;
		info0.curveObj = CurveLibrary.Instance.curve07;
		info0.timeObj = 0.4f;
		info0.fromValue = 0f;
		info0.toValue = -700f;
		
		MoveHorizontalTranByCurve(info0);
		
		ScheduledTaskManager.main.WaitFor(0.4f).Then(delegate {
			// The area is opened before GetAreaLockData is read, so the request sent below carries
			// the unlocked state.
			ConfigContext.Instance.OpenAreaByID(_currentID);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnOpenLockCloud, this._cloudLock);
			PanelController.HidePanel(UIPanelEnum.BuyAreaPanel);		
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.BuyAreaPanel;
			PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);
			
			Dictionary<string, string> formData = new Dictionary<string, string>();
			formData.Add("area_lock", ConfigContext.Instance.GetAreaLockData());
			ConnectionManager.Instance.SentAreaLockRequest(formData);
		});
		
		
		//打开地图界面，关闭Popdu界面
	}

	/// <summary>
	/// While true, AskFriendHandle ignores taps, and Update counts countDownSecond down by frame
	/// time until it reaches zero or less, then clears the flag and plays the share-failed
	/// exception.
	/// </summary>
	bool loginCountDown = false;
	float countDownSecond;
	//交朋友钥匙
	private void AskFriendHandle(GameObject go)
	{
		if ( loginCountDown )
			return;

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		WindowInfo info = new WindowInfo();
		info.parentPanel = UIPanelEnum.BuyAreaPanel;
		info.data = "Key";
		// The ask-request panel is shown over this one without hiding it, and the "Key" data tells
		// it what is being requested. No click guard applies here.
		PanelController.DisplayPanel(UIPanelEnum.AskRequestPanel, info);

	}

	void Update(){
		if ( loginCountDown){

			if ( countDownSecond > 0){
				countDownSecond -= Time.deltaTime;
			}else{
				loginCountDown = false;
				PlayException(shareExceptionTran, ExceptionEnum.ShareFailed);
			}
		}

	}
	
	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		CurveInfo info0 = new CurveInfo();
		info0.tranObj = _transform;
		info0.curveObj = CurveLibrary.Instance.curve10;
		info0.timeObj = 0.6f;
		info0.fromValue = 0f;
		info0.toValue = -1050f;
		// Slides down to -1050 over 0.6 s on curve10, and the callback waits the same 0.6 s.
		MoveVerticalTran(info0);
		ScheduledTaskManager.main.WaitFor(0.6f).Then(delegate {
			_transform.localPosition = Vector3.zero;				//为了在打开界面的时候，它的Y是0，不然要重新计算坐标
			PanelController.HidePanel(UIPanelEnum.BuyAreaPanel);
			
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.BuyAreaPanel;
			PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);
		});
	}
	
	public override void Close() 
	{
		base.Close();
	}
}
