/*
 * Runs the map screen's overlay UI. Awake records install flags and wires every button's click and
 * drag events to base-panel handlers. It also schedules a delayed interstitial or banner and
 * starts a polling loop for the app-wall button. Button clicks reach EventButtonGroup, which calls
 * the matching handler. Most handlers clear canClickOrDrag, slide the button groups away with
 * OnUnShowMapButtons and open another panel through PanelController. GetMapMail fetches Facebook
 * app requests, deletes and counts "Send:Key" requests and sets the mail badge. Open and Start
 * refresh the labels and the daily-gift button, and may open the daily landing panel once the gift
 * config has arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UniShare.Json;
using UnityEngine;

/// <summary>
/// GetMapMail resets and refills _friendsMsgs, _keyCount and _hasMessage, and the read-only
/// properties below expose them to other panels.
/// </summary>
public class MapPanel : GameBasePanel
{
    /// <summary>
    /// Slid horizontally between right anchors 112 (hidden) and -112 (shown) by OnUnShowMapButtons
    /// and ShowMapButtons.
    /// </summary>
    public Transform _buttonGroup;
    /// <summary>
    /// Slid between right anchors 200 (hidden) and -55 (shown).
    /// </summary>
    public Transform rightTopTran;
    public Transform _shopButton;
    public Transform _backPackButton;
    public Transform _starButton;
    public Transform _dailyLoadButton;
    public Transform _addLifeButton;
    public Transform _addCoinButton;
    public Transform _mailButton;
    /// <summary>
    /// Open decides whether this is visible, from the ad and server flags.
    /// </summary>
    public Transform deleteAdvButton;
    public Transform moreAppButton;
    public TextMeshProController _starLabel;
	
	/// <summary>
	/// Slid vertically between top anchors 300 (hidden) and -45 (shown).
	/// </summary>
	public Transform _ownParent;
	
	/// <summary>
	/// Mail count badge; it is enabled only when the GetMapMail callback leaves _hasMessage true.
	/// </summary>
	public Transform _mailCountTran;
	public TextMeshProController _mailcountLabel;
	public TextMeshProController _livesLabel;
	public TextMeshProController _timeToResumeLabel;
	public TextMeshProController _coinLabel;
	
	/// <summary>
	/// Parent for the friend name labels that OnShowFriendInfo creates.
	/// </summary>
	public Transform mapLabelTran;
	
	/// <summary>
	/// Ends true only when at least one request remains after the "Send:Key" requests are
	/// discounted.
	/// </summary>
	private bool _hasMessage = false;		//是否有邮件或挑战
	/// <summary>
	/// The raw "data" array from the last app-request response; it is null until a non-empty array
	/// arrives.
	/// </summary>
	private object[] _friendsMsgs;			//好友的挑战
	private BackGroundControl _backGroundControl;
	/// <summary>
	/// Holds at most one entry per friendId; it is used to reject duplicates and to find the labels
	/// to destroy.
	/// </summary>
	public List<FriendMapInfo> _friendMapInfoList;
	
	/// <summary>
	/// Number of "Send:Key" requests in the latest response, counted whether or not their deletion
	/// succeeds.
	/// </summary>
	private int _keyCount = 0;  //获得好友上传Key的数量,删除此消息用
	public int keyCount
	{
		get{ return _keyCount; }
	}
	public bool hasMessage
	{
        get { return this._hasMessage; }
	}
	
	/// <summary>
	/// Holds the same array reference that GetMapMail stored, so it reads null after a reset or an
	/// empty response.
	/// </summary>
	public object[] friendsMessages
	{
		get { return _friendsMsgs; }
		
	}

    protected override void Awake()
    {
        base.Awake();

        // Written on every Awake, not only the first.
        PlayerPrefs.SetInt("NotFirstInstall", 1);
        // When the account equals the Uuid, "1" is saved under HasLocalData in the CommonInfo save
        // file.
        if (ConnectionManager.Instance.Account == ConnectionManager.Instance.Uuid)
            EasySaveManager.SaveCommonString("1", FileEnum.CommonInfo.ToString(), "HasLocalData");
        ConnectionManager.Instance.isConnecting = false;

        // Many handlers below call this object without a null check, so it must exist in the
        // scene.
        _backGroundControl = GameObjectUtil.FindObjectByType<BackGroundControl>();
        _friendMapInfoList = new List<FriendMapInfo>();
        // Runs before the button events are wired; only the mail button and badge are touched
        // here.
        GetMapMail();

        this.canClickOrDrag = true;

        // Shop, backpack, daily, add-life, add-coin, mail, remove-ads and more-app take both click
        // and drag; the star button takes only a click, routed to StarHandle.
        UIEventListener.Get(_shopButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(_shopButton.gameObject).onDrag += this.OnDragEvent;

        UIEventListener.Get(_backPackButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(_backPackButton.gameObject).onDrag += this.OnDragEvent;

        UIEventListener.Get(_starButton.gameObject).onClick += this.StarHandle;

        UIEventListener.Get(_dailyLoadButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(_dailyLoadButton.gameObject).onDrag += this.OnDragEvent;

        UIEventListener.Get(_addLifeButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(_addLifeButton.gameObject).onDrag += this.OnDragEvent;

        UIEventListener.Get(_addCoinButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(_addCoinButton.gameObject).onDrag += this.OnDragEvent;

        UIEventListener.Get(_mailButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(_mailButton.gameObject).onDrag += this.OnDragEvent;

        UIEventListener.Get(deleteAdvButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(deleteAdvButton.gameObject).onDrag += this.OnDragEvent;

        UIEventListener.Get(moreAppButton.gameObject).onClick += this.OnClickEvent;
        UIEventListener.Get(moreAppButton.gameObject).onDrag += this.OnDragEvent;

        // Captured now, so the delayed callback uses the play count at Awake time rather than a
        // later value.
        int _playTimes = TileGameManager.Instance.playTimes;
        ScheduledTaskManager.main.WaitFor(2.5f).Then(delegate ()
            {
                if (GameConfigManager.Instance.toggleInterstitial &&
                    ConnectionCenter.GetInstance().isOnline &&
                    ConnectionManager.Instance.advEnabled)
                {
                    // Worked cases: playTimes 1 gives (1+1)%2 = 0, so an interstitial; 2 gives 3%2
                    // = 1 and is non-zero, so a banner; 0 gives 1%2 = 1 and is zero, so nothing
                    // shows.
                    if ((_playTimes + 1) % 2 == 0)
                    {
                        AdvertisementManager.GetInstance().ShowInterstitialAd();
                    }
                    else if (_playTimes != 0)
                    {
                        AdvertisementManager.GetInstance().ShowBanner();
                    }
                }
            }
        );

        //More app button
        WidgetEnable(moreAppButton, false);
        // The button starts hidden, and this flag mirrors its visibility so UpdateMoreAppButton
        // toggles it only on a change.
        isMoreAppButtonTrue = false;
        // Only with the app-wall toggle on and online: a load is requested if no wall is ready,
        // then the one-second polling chain starts.
        if (GameConfigManager.Instance.toggleAppWall && ConnectionCenter.GetInstance().isOnline)
        {
            if (!AdvertisementManager.GetInstance().IsAppWallAvailable())
                AdvertisementManager.GetInstance().LoadAppWall();
            UpdateMoreAppButton();
        }
        
	}
	
	/// <summary>
	/// Matches the sender against each button. For the first six buttons, a false canClickOrDrag
	/// drops the click; otherwise the flag is cleared before the handler, so a second tap is
	/// ignored until something sets it back. Remove-ads and more-app are not gated. DailyLoadHandle
	/// restores the flag itself when it cannot open its panel.
	/// </summary>
	protected override void EventButtonGroup(GameObject go)
	{
        if (go == _shopButton.gameObject)
        {
            if (canClickOrDrag == false)
                return;
            canClickOrDrag = false;
            ShopHandle(go);
        }
        else if (go == _backPackButton.gameObject)
        {
            if (canClickOrDrag == false)
                return;
            canClickOrDrag = false;
            BackpackHandle(go);
        }
        else if (go == _dailyLoadButton.gameObject)
        {
			if( !canClickOrDrag )
				return;
			
			canClickOrDrag = false;
            DailyLoadHandle(go);
        }
        else if (go == _addLifeButton.gameObject)
        {
			if( !canClickOrDrag )
				return;
			
			canClickOrDrag = false;
            AddLifeHandle(go);
        }
        else if (go == _addCoinButton.gameObject)
        {
            if (canClickOrDrag == false)
                return;
            canClickOrDrag = false;
            AddCoinHandle(go);
        }
        else if (go == _mailButton.gameObject)
        {
			if( !canClickOrDrag )
				return;
			
			canClickOrDrag = false;
            MailHandle(go);
        }
        else if (go == deleteAdvButton.gameObject)
        {
            DeleteAdvHandle(go);
        }
        else if (go == moreAppButton.gameObject)
        {
            MoreAppHandle(go);
        }

    }

    //刷新属于你的关卡
    private void OnRefeshAfterFB()
    {
        // Rebuilds the map, then refetches the mail requests and rewrites the star total, in that
        // order.
        RefreshMap();
        GetMapMail();
        OnUpdateStarLabel();
    }

    private void RefreshMap()
    {
        _backGroundControl.RefreshMapInBackGround();

    }
	
	/// <summary>
	/// Resets the counters and badge synchronously, and the real result arrives in the
	/// CheckAppRequest callback. Until that callback runs, hasMessage, keyCount and friendsMessages
	/// read false, 0 and null.
	/// </summary>
	public void GetMapMail()
	{
		_friendsMsgs = null;
        _keyCount = 0;
		_hasMessage = false;
		
		// The mail button is shown by default and hidden again when there is no Facebook
		// connection, the response is empty, or it has no "data" key.
		WidgetEnable(_mailButton, true);
		WidgetEnable(_mailCountTran, false);

		if (ConnectionManager.Instance.connectFacebookSuc)
		{
			
			ConnectionCenter.GetInstance().CheckAppRequest(delegate(string str) {
				
				Debug.Log("Message : " + str);
				
				if (string.IsNullOrEmpty(str))
				{
					_hasMessage = false;
					WidgetEnable(_mailButton, false);
					
					Debug.Log("Has Message = " + _hasMessage);
                    
					return;
				}
				
				// Expected shape: {"data":[{"id":..., "data":"..."}, ...]}.
				Dictionary<string, object> json = JsonReader.Deserialize<Dictionary<string,object>>(str);
				
				object obj;
				if (!json.TryGetValue("data", out obj))
				{
					WidgetEnable(_mailButton, false);
					return;
				}
				
				// If "data" is present but not an array, messages is null and the else branch
				// clears _hasMessage, while the mail button stays visible.
				object[] messages = obj as object[];
				
				if (messages != null && messages.Length > 0)
				{
                    _hasMessage = true;
					_friendsMsgs = messages; //已经是json的好友数据了
					
					if (friendsMessages != null && friendsMessages.Length > 0)
					{
						_keyCount = 0;
						foreach (object _obj in messages)
						{
							Dictionary<string, object> _json = _obj as Dictionary<string, object>;
							object _obj1;
							if (_json.TryGetValue("data", out _obj1))
							{
								string data = _obj1 as string;
								// Each request's own "data" string is split on ':', and it matches
								// when the first two parts are "Send" and "Key", as in
								// "Send:Key:...". While TileGameManager.lockingArea is set,
								// nothing matches, so every request counts as mail.
								string[] _json1 = data.Split(':');
								if (_json1[0] == "Send" &&  _json1[1] == "Key" && !TileGameManager.Instance.lockingArea)
								{											
									// Each key request is deleted on its own by its id. The
									// callback only logs, so the count below does not depend on
									// the deletion result.
									if (_json.TryGetValue("id", out _obj1))
									{
										List<string> _reqIds = new List<string>();
										_reqIds.Add(_obj1 as string);
										
										ConnectionCenter.GetInstance().DeleteAppRequest(_reqIds, 5.0f, 10.0f, delegate(bool x) {

											Debug.Log("delete Key message");
											
										});
									}
									
									//有几条Key就是收到几个Key
									_keyCount++;
									Debug.Log("keyCount : " + _keyCount);
								}
							}	
						}
						
						//如果除去Key，没有邮件，提示框不显示
						if(_friendsMsgs.Length - _keyCount <= 0)
						{
							// Example: 3 requests that are all keys leaves 3 - 3 = 0, so no badge;
							// 3 requests with 1 key leaves 2, so the badge shows.
							_hasMessage = false;
						}
					}
				}
				else
				{
                    _hasMessage = false;
				}
				
				
				if (_hasMessage)
				{
					WidgetEnable(_mailCountTran, true);
					// The badge shows the total, key requests included: 3 requests with 1 key
					// still display "3".
					_mailcountLabel.text = messages.Length.ToString();
				}
				
				Debug.Log("Has Message = " + _hasMessage);
                
			});
			
			
		}
		else
		{
			// Without a Facebook connection, no requests are fetched and the mail button stays
			// hidden.
			WidgetEnable(_mailButton, false);
		}
		
	}
	
	/// <summary>
	/// _obj must be a FriendMapInfo, or the cast throws. A friendId already in the list returns
	/// early, so each friend gets at most one label.
	/// </summary>
	private void OnShowFriendInfo(object _obj)
	{
		if (_obj == null)
			return;
		
		FriendMapInfo info = (FriendMapInfo)_obj;
		if (_friendMapInfoList != null && _friendMapInfoList.Count > 0)
		{
			foreach (FriendMapInfo _info in _friendMapInfoList)
			{
				if (_info.friendId == info.friendId)
				{		
					return;
				}
			}
		}	
		
		// A new label is built from the Component/MapNameLabel resource for every friend not yet
		// listed.
		Transform _tran = GameObjectUtil.LoadGameObject("Component/MapNameLabel");
		UILabel _label = GameObjectUtil.InstantiateObject(_tran.transform).GetComponent<UILabel>();
		_label.transform.parent = mapLabelTran;
		_label.transform.position = info.infoPos;
		// Position is set in world space after reparenting, and the scale is forced to one because
		// assigning transform.parent keeps the world scale.
		_label.transform.localScale = Vector3.one;
		
		SocialPlayerInfo _socialInfo = SocialPlatformManager.GetInstance().GetFriendInfoById(info.friendId);
		if (_socialInfo != null && _socialInfo.nickName != null)
		{
			_label.text = _socialInfo.nickName;
		}
		else
		{
			// An unknown friend or a missing nickname gives an empty label rather than no label.
			_label.text = string.Empty;
		}
		
		// The label is kept on the info so OnUnShowFriendInfo can destroy it.
		info.mapLabel = _label;
		_friendMapInfoList.Add(info);
	}
	
	private void OnUnShowFriendInfo()
	{
		if (_friendMapInfoList == null || _friendMapInfoList.Count <= 0)
			return;
		
		// Destroys every label and then empties the list, so OnShowFriendInfo can add the same
		// friends again.
		for (int i = 0; i < _friendMapInfoList.Count; i++)
		{
			DestroyObject(_friendMapInfoList[i].mapLabel.gameObject);
		}
		_friendMapInfoList.Clear();
	}

    public override void Open(WindowInfo info)
    {
        base.Open(info);
        
        // Returning from SureLeavePanel skips the slide-in animation.
        if(info.parentPanel != UIPanelEnum.SureLeavePanel)
            ShowMapButtons();

        // Start also launches this coroutine whenever the server is connected.
        if(ConnectionManager.Instance.connectServerSuc && !TileGameManager.Instance.hasGettedGift)
            StartCoroutine(WaitToOpenDailyAwards());
        // Daily button: it pulses in a loop on curve02 when the daily panel was already opened and
        // nothing is pending. It stops and resets to scale one when a gift is pending or the
        // server is down. If the panel was not opened, nothing is pending and the server is
        // connected, both branches are skipped and any running tween is left alone.
        if(TileGameManager.Instance.openedDailyPanel && !TileGameManager.Instance.hasDailyGiftToGet &&
            ConnectionManager.Instance.connectServerSuc)
        {
            CurveInfo _curveInfo = new CurveInfo();
			_curveInfo.tranObj = _dailyLoadButton;
			_curveInfo.timeObj = 0.8f;
			_curveInfo.curveObj = CurveLibrary.Instance.curve02;
			PlayCurveLoop(_curveInfo);
        }
        else if(TileGameManager.Instance.hasDailyGiftToGet || !ConnectionManager.Instance.connectServerSuc)
        {
            CancelPlayLeanTween(_dailyLoadButton.gameObject);
			_dailyLoadButton.localScale = Vector3.one;
        }
        
        // The remove-ads button is enabled first and then hidden unless ads are enabled, the
        // server is connected and the interstitial toggle is on.
        WidgetEnable(deleteAdvButton, true);
        if(!ConnectionManager.Instance.advEnabled || !ConnectionManager.Instance.connectServerSuc || !GameConfigManager.Instance.toggleInterstitial)
		{
			WidgetEnable(deleteAdvButton, false);
		}
        
        // If a wall became ready while the panel was away, the button is shown here and the retry
        // counter is reset.
        if (GameConfigManager.Instance.toggleAppWall && ConnectionCenter.GetInstance().isOnline &&
            AdvertisementManager.GetInstance().IsAppWallAvailable() && !isMoreAppButtonTrue)
        {
            WidgetEnable(moreAppButton, true);
            isMoreAppButtonTrue = true;
            loadAppWallCount = 0;
        }
        _backGroundControl.UpdateLevelInfo(info);
        // Unlike OnUpdateLivesLabel, this leaves the time-to-resume label untouched.
        _livesLabel.text = GameManager.Instance().EnergySystem.GetCurrentEnergyCount().ToString();
        OnUpdateCoinLabel();
        OnUpdateStarLabel();
    }
	
	
	protected override void Start()
	{
	
		base.Start();

        // The rate prompt is delayed by 10 frames.
        ScheduledTaskManager.main.WaitForFrame(10).Then(delegate ()
            {
                ShowRatePopUpWindow();
            }
        );

        // This runs before the daily coroutine, and that coroutine gives up if the update panel is
        // open.
        CheckVersion();

		 OnUpdateLivesLabel();
        if (ConnectionManager.Instance.connectServerSuc)
			StartCoroutine(WaitToOpenDailyAwards());
    }

    /// <summary>
    /// Any difference between two non-empty strings triggers the update panel, including a remote
    /// version that is older.
    /// </summary>
    private void CheckVersion()
    {
        string _localVersion = GameConfigManager.Instance.GetLocalVersion();
        string _remoteVersion = GameConfigManager.Instance.GetRemoteVersion();
        if (_localVersion != null && _localVersion != string.Empty &&
            _remoteVersion != null && _remoteVersion != string.Empty &&
            _localVersion != _remoteVersion)
        {
            _backGroundControl.OutEasyTouch();
            //关闭相应的动画
            OnUnShowMapButtons();
            PanelController.DisplayPanel(UIPanelEnum.UpdateVersionPanel);

        }
    }

    /// <summary>
    /// Prompts only when the toggle is on, the device is online and RateMeManager allows it. Every
    /// result case is a no-op.
    /// </summary>
    private void ShowRatePopUpWindow()
    { 
        if (GameConfigManager.Instance.toggleRateMe && ConnectionCenter.GetInstance().isOnline &&
            RateMeManager.GetInstance().IsAbleToRate())
        {
            RateMeManager.GetInstance().RateMe(delegate(RateMeResultEnum res)
            {
                switch (res)
                {
                 case RateMeResultEnum.RATED:
                    break;
                    case RateMeResultEnum.REMIND:
                    break;
                    case RateMeResultEnum.DECLINED:
                    break;
                    default:
                    break;

                }

            });

        }
    }

    private void OnRefreshAreaKey()
    {
        _backGroundControl.OnRefreshAreaKey();
    }

    private void OnClosedGiftPic()
    {
        _backGroundControl.ClosedGiftPic();
    }

    private void OnUpdateStarLabel()
    {
		// Fills the localized template with the current star sum and the stars of the opened
		// areas.
		_starLabel.text = Language.Get("MapPanel.Label.stars", ConfigContext.Instance.GetCurrentStarsSum(), ConfigContext.Instance.GetOpenedAreaStars());
    }

    private void OnOpenLockCloud(CloudLock _cloudLock)
    {
        _backGroundControl.OpenLockCloud(_cloudLock);
    }
    private void OnOpenLeavePanel()
    {
        _backGroundControl.OutEasyTouch();
    }
    /// <summary>
    /// Waits 1.2 s, then polls once per frame until the gift config arrives, with no timeout. It
    /// quits if the gift list is empty or the update panel is open. Every entry whose day equals
    /// Today_n is handled. A login of 0 opens the landing panel unless it was already opened; any
    /// other value marks a gift as pending.
    /// </summary>
    private IEnumerator WaitToOpenDailyAwards()
    {
        yield return new WaitForSeconds(1.2f);
        while (!ConnectionManager.Instance.gettedGiftConfig)
        {
            yield return null;
        }

        if (ConnectionManager.Instance.GiftInfoList.Count <= 0 ||
            PanelController.HasPanelOpened(UIPanelEnum.UpdateVersionPanel))
            yield break;

        List<GiftInfoData> _dailyGiftData = ConnectionManager.Instance.GiftInfoList;
        foreach (GiftInfoData _data in _dailyGiftData)
        {
            if (_data.day == ConnectionManager.Instance.Today_n)
            {
                if (_data.login == 0)
                {
                    if (!TileGameManager.Instance.openedDailyPanel)
                    {
                        _backGroundControl.OutEasyTouch();
                        // The level info panel is hidden first so the landing panel is not shown
                        // over it.
                        if (PanelController.HasPanelOpened(UIPanelEnum.LevelInfoPanel))
                            PanelController.HidePanel(UIPanelEnum.LevelInfoPanel);
                        OnUnShowMapButtons();
                        PanelController.DisplayPanel(UIPanelEnum.DailyLandingPanel);
                    }

                }
                else
                {
                    TileGameManager.Instance.hasDailyGiftToGet = true;//有需要领取的daily
                }

            }
        }
        
    }
    
    /// <summary>
    /// Makes the same decision as WaitToOpenDailyAwards without waiting: it does nothing unless the
    /// server is connected and the gift config is loaded and non-empty. In the pending-gift case,
    /// it also restores easy touch and slides the buttons back in.
    /// </summary>
    private void OnDailyPanelCanOpen()
    {
        if (ConnectionManager.Instance.connectServerSuc && ConnectionManager.Instance.gettedGiftConfig && ConnectionManager.Instance.GiftInfoList.Count > 0)
        {
            List<GiftInfoData> _dailyGiftData = ConnectionManager.Instance.GiftInfoList;
            foreach (GiftInfoData _data in _dailyGiftData)
            {
                if (_data.day == ConnectionManager.Instance.Today_n)
                {
                    if (_data.login == 0)
                    {
                        if (!TileGameManager.Instance.openedDailyPanel)
                        {
                            _backGroundControl.OutEasyTouch();
                            OnUnShowMapButtons();
                            PanelController.DisplayPanel(UIPanelEnum.DailyLandingPanel);
                        }
                    }
                    else
                    {
                        _backGroundControl.InEasyTouch();
                        ShowMapButtons();
                        TileGameManager.Instance.hasDailyGiftToGet = true;//有需要领取的daily
                    }

                }
            } 
        }
    }

    private void OnLevelPackageToMap()
    {
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        WindowInfo info = new WindowInfo();
        info.parentPanel = UIPanelEnum.MapPanel;
        // The gift panel receives MapPanel as its parent panel.
        PanelController.DisplayPanel(UIPanelEnum.GiftPanel, info);
    }

    private void OnGetFriendsProgress(object _obj)
    {
        _backGroundControl.OnShowProgress(_obj);
    }
    /// <summary>
    /// Opens the shop without a WindowInfo, unlike AddCoinHandle, which selects the coin tab.
    /// </summary>
    private void ShopHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        PanelController.DisplayPanel(UIPanelEnum.ShopPanel);
    }
    private void BackpackHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        PanelController.DisplayPanel(UIPanelEnum.BackpackPanel);
    }
    private void StarHandle(GameObject go)
    {
    }
    private void DailyLoadHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        // Without a loaded gift list, no panel opens, so the NeedNetwork notice is shown and
        // canClickOrDrag is restored here.
        if (!ConnectionManager.Instance.gettedGiftConfig || ConnectionManager.Instance.GiftInfoList.Count <= 0)
        {
            var ext = CurveLibrary.Instance.exceptionTran;
			PlayException(ext, ExceptionEnum.NeedNetwork);
			canClickOrDrag = true;
            return;
        }
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        PanelController.DisplayPanel(UIPanelEnum.DailyLandingPanel);
    }
    private void AddLifeHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        // hasClickedMapButton stays true for two frames and is then cleared by ResetClickedButton.
        TileGameManager.Instance.hasClickedMapButton = true;
        ScheduledTaskManager.main.WaitForFrame(2).Then(delegate ()
            {
                ResetClickedButton();
            }
        );
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        WindowInfo info = new WindowInfo();
        info.parentPanel = UIPanelEnum.MapPanel;
        // Opens the backpack with MapPanel as its parent, unlike BackpackHandle.
        PanelController.DisplayPanel(UIPanelEnum.BackpackPanel, info);
    }
    private void AddCoinHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        TileGameManager.Instance.hasClickedMapButton = true;
        ScheduledTaskManager.main.WaitForFrame(2).Then(delegate ()
            {
                ResetClickedButton();
            }
        );
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        WindowInfo info = new WindowInfo();
        info.parentPanel = UIPanelEnum.MapPanel;
        // Opens the shop on its coin tab, with MapPanel as the parent.
        info.shopTypeEnum = ShopTypeEnum.Coin;
        PanelController.DisplayPanel(UIPanelEnum.ShopPanel, info);
    }
    private void MailHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        WindowInfo info = new WindowInfo();
        // Passes this panel itself, whose hasMessage, keyCount and friendsMessages accessors are
        // public.
        info.obj = this;
        PanelController.DisplayPanel(UIPanelEnum.MessagePanel, info);
    }
    /// <summary>
    /// Not gated by canClickOrDrag in EventButtonGroup.
    /// </summary>
    private void DeleteAdvHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        _backGroundControl.OutEasyTouch();
        OnUnShowMapButtons();
        PanelController.DisplayPanel(UIPanelEnum.RemoveAdsPanel);
    }
    /// <summary>
    /// Tracks whether the more-app button is currently enabled.
    /// </summary>
    bool isMoreAppButtonTrue = false;
    /// <summary>
    /// Hides the button and shows the wall. One second later, if the toggle is on and the device is
    /// online, it reloads the wall when needed and starts a new polling chain.
    /// </summary>
    private void MoreAppHandle(GameObject go)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        WidgetEnable(moreAppButton, false);
        isMoreAppButtonTrue = false;
        AdvertisementManager.GetInstance().ShowAppWall();
        ScheduledTaskManager.main.WaitFor(1f).Then(delegate ()
            {
                if (GameConfigManager.Instance.toggleAppWall && ConnectionCenter.GetInstance().isOnline)
                {
                    if (!AdvertisementManager.GetInstance().IsAppWallAvailable())
                        AdvertisementManager.GetInstance().LoadAppWall();
                    UpdateMoreAppButton();
                }
            }
        );
    }
    /// <summary>
    /// Counts consecutive unavailable polls; it is reset when the button is shown or a reload is
    /// issued.
    /// </summary>
    int loadAppWallCount = 0;
    /// <summary>
    /// Each pass runs one second after the call and schedules another pass only while no wall is
    /// available. Example: five unavailable passes, about 5 s, trigger LoadAppWall and reset the
    /// counter, and polling continues. Each call starts its own chain, and the chains share the
    /// flag and the counter.
    /// </summary>
    private void UpdateMoreAppButton()
    {
        ScheduledTaskManager.main.WaitFor(1f).Then(delegate ()
            {
                
                if (AdvertisementManager.GetInstance().IsAppWallAvailable())
                {
                    if (!isMoreAppButtonTrue)
                    {
                        WidgetEnable(moreAppButton, true);
                        isMoreAppButtonTrue = true;
                        loadAppWallCount = 0;
                    }
                }
                else
                {
                    if (isMoreAppButtonTrue)
                    {
                        WidgetEnable(moreAppButton, false);
                        isMoreAppButtonTrue = false;
                    }
                    loadAppWallCount++;
                    if (loadAppWallCount >= 5 && ConnectionCenter.GetInstance().isOnline)
                    {
                        loadAppWallCount = 0;
                        AdvertisementManager.GetInstance().LoadAppWall();
                    }
                }
                // Availability is read again here, and the recursion goes through the scheduler,
                // so it does not deepen the stack.
                if (!AdvertisementManager.GetInstance().IsAppWallAvailable())
                {
                    UpdateMoreAppButton();
                }
            }
        );
    }

    //防止重复点击选项的button却触发两次双击事件
    private void ResetClickedButton()
    {
        // Runs two frames after AddLifeHandle or AddCoinHandle sets the flag.
        TileGameManager.Instance.hasClickedMapButton = false;
    }
    private void OnDayRewardFailed()
    {
        // Shows the TimeOut notice after 0.5 s.
        ScheduledTaskManager.main.WaitFor(0.5f).Then(delegate ()
            {
                var ext = CurveLibrary.Instance.exceptionTran;
                PlayException(ext, ExceptionEnum.TimeOut);
            }
        );
    }

    private void OnUpdateLivesLabel()
    {
		_livesLabel.text = GameManager.Instance().EnergySystem.GetCurrentEnergyCount().ToString();
		// Only a full energy store writes the "Full" text; otherwise the label keeps whatever
		// OnUpdateTimeToResumeLabel last wrote.
		if(GameManager.Instance().EnergySystem.IsEnergySpaceFull())
		{
			_timeToResumeLabel.text = Language.Get("MapPanel.Label.Full");
		}
    }

    private void OnUpdateCoinLabel()
    {
        _coinLabel.text = GameManager.Instance().ItemSystem.GetAllCoin().ToString();
    }
	
	private void OnUpdateTimeToResumeLabel(object obj)
	{
		string _tempStr = string.Empty;
		// obj must be a string or null, or the cast throws.
		_tempStr = (string)obj;
		
		_timeToResumeLabel.text = _tempStr;
	}
	
	//显示按钮组
	private void ShowMapButtons()
	{
		// Slides the three groups in over 0.4 s on curve06. The from and to values mirror
		// OnUnShowMapButtons, so each hide and show pair ends at the same anchors.
		CurveInfo _curveInfo = new CurveInfo();
		_curveInfo.tranObj = _buttonGroup;
		_curveInfo.curveObj = CurveLibrary.Instance.curve06;
		_curveInfo.timeObj = 0.4f;
		_curveInfo.fromValue = 112; 
		_curveInfo.toValue = -112;
		MoveAnchorByRight(_curveInfo);
        
		CurveInfo _curveInfo1 = new CurveInfo();
		_curveInfo1.tranObj = rightTopTran;
		_curveInfo1.curveObj = CurveLibrary.Instance.curve06;
		_curveInfo1.timeObj = 0.4f;
		_curveInfo1.fromValue = 200;
		_curveInfo1.toValue = -55;
		MoveAnchorByRight(_curveInfo1);
		
		CurveInfo _curveInfo2 = new CurveInfo();
		_curveInfo2.tranObj = _ownParent;
		_curveInfo2.curveObj = CurveLibrary.Instance.curve06;
		_curveInfo2.timeObj = 0.4f;
		_curveInfo2.fromValue = 300;
		_curveInfo2.toValue = -45;
		MoveAnchorByTop(_curveInfo2);
	}
	
	private void OnUnShowMapButtons()
	{
		// The hide slides take 0.3 s, and curveObj is left at whatever CurveInfo holds by default.
		CurveInfo _curveInfo = new CurveInfo();
		_curveInfo.tranObj = _buttonGroup;
		_curveInfo.timeObj = 0.3f;
		_curveInfo.fromValue = -112;
		_curveInfo.toValue = 112;
		MoveAnchorByRight(_curveInfo);
        
		CurveInfo _curveInfo1 = new CurveInfo();
		_curveInfo1.tranObj = rightTopTran;
		_curveInfo1.timeObj = 0.3f;
		_curveInfo1.fromValue = -55;
		_curveInfo1.toValue = 200;
		MoveAnchorByRight(_curveInfo1);
		
		CurveInfo _curveInfo2 = new CurveInfo();
		_curveInfo2.tranObj = _ownParent;
		_curveInfo2.timeObj = 0.3f;
		_curveInfo2.fromValue = -45;
		_curveInfo2.toValue = 300;
		MoveAnchorByTop(_curveInfo2);
	}
	
	private void OnButtonEnable(object _obj)
	{
		// _obj must be a boxed bool. Only the BoxColliders of all nine buttons, the star included,
		// are toggled; their visuals are unchanged.
		bool res = (bool)_obj;
		
		_shopButton.GetComponent<BoxCollider>().enabled = res;
		_backPackButton.GetComponent<BoxCollider>().enabled = res;
		_starButton.GetComponent<BoxCollider>().enabled = res;
		_dailyLoadButton.GetComponent<BoxCollider>().enabled = res;
		_addLifeButton.GetComponent<BoxCollider>().enabled = res;
		_addCoinButton.GetComponent<BoxCollider>().enabled = res;
		_mailButton.GetComponent<BoxCollider>().enabled = res;
		deleteAdvButton.GetComponent<BoxCollider>().enabled = res;
        moreAppButton.GetComponent<BoxCollider>().enabled = res;
	}

    public override void Close()
    {
        // Adds nothing to the base close.
        base.Close();
    }
}
