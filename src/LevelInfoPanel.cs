/*
 * Drives the pre-level popup that shows a level's number, stars, high score, booster choices,
 * lives and a friends leaderboard, and then launches the level. Open stores the WindowInfo and
 * calls initSet, which fills the labels, builds the booster components, requests a gift package
 * for gift levels and asks the server for the leaderboard. Results come back through the On...
 * handlers, such as OnLevelLeaderboardShow and OnUserLogined. Clicks are sorted by
 * EventButtonGroup, which gates three of the five buttons with the shared canClickOrDrag flag.
 * Play spends one energy, runs a heart tween and loads the "Lv_" scene when the tween ends, while
 * Close calls ReSet so a reused panel starts clean.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// WidgetEnable, canClickOrDrag, PlayException, isExcPlaying, CloseExcepDirectly, the
/// loading-effect helpers and the curve movers used below are all inherited from GameBasePanel.
/// </summary>
public class LevelInfoPanel : GameBasePanel {
	public Transform UpRightAnchor;
	public Transform UpLeftAnchor;
	public Transform bottomAnchor;
	public Transform loadingTran;
	public Transform _mask;
	public Transform _startButton;
	public Transform addLifeButton;
	public Transform _closeButton;
	public Transform _loginFBButton;
	public Transform unLoginFBTran;
	public Transform loginedFBTran;
	public Transform videoButton;
	public UISprite _lifeBG;
	public TextMeshProController _livesLabel;
	public TextMeshProController _timeToResumeLabel;
	public UITexture _myTexture;
	public TextMeshProController _levelLabel;
	public TextMeshProController _highScoreLabel;
	public StarComponent _starComponent;
	public ExceptionTran levelGiftExceptionTran;
	public ExceptionTran leaderboardExceptionTran;
	public BoxCollider panelCollider;
	public BoxCollider fbCollider;
	public Transform _leaderboardBg;
	public UIGrid _itemParentGrid;
	public UIScrollView _levelLeaderboardScroll;
	public UIGrid _levelLeaderboardGrid;
	
	/// <summary>
	/// The level ID as a string. int.Parse turns it into a number for labels, and "Lv_" is prefixed
	/// to it for the scene name, so it must be numeric. ReSet empties it.
	/// </summary>
	private string _currentID = string.Empty;
	
	/// <summary>
	/// Booster components are kept across opens and reused by CreateLevelItem. The list never
	/// shrinks; components beyond the current level's boosters are only hidden.
	/// </summary>
	private List<LevelItemComponent> _levelItemList;
	/// <summary>
	/// Every leaderboard row that has been instantiated; ReSet destroys all of them.
	/// </summary>
	private List<LeaderboardComponent> _levelLeaderboardList;
	/// <summary>
	/// Rows still waiting for their name and picture; SetNextComponent drains it.
	/// </summary>
	private List<LeaderboardComponent> _leadList;
	/// <summary>
	/// Boosters the player has ticked; PlayHandle copies them into TileGameManager.itemDataList
	/// when play starts.
	/// </summary>
	private List<ItemData> useItemDataList = new List<ItemData>();
	/// <summary>
	/// Counts consecutive one-second polls in UpdateVideoButton that found no ad; on reaching 5 it
	/// forces a new LoadVideo and resets to 0.
	/// </summary>
	private int loadVideoCount;
	/// <summary>
	/// Mirrors whether videoButton is shown, so WidgetEnable is only called when the state actually
	/// changes.
	/// </summary>
	private bool isVideoButtonTrue;
	/// <summary>
	/// Facebook login timeout: FBLoadHandle arms it with 7 seconds, Update counts down
	/// countDownSecond, and the login callbacks disarm it.
	/// </summary>
	private bool loginTimeOut;
	private float countDownSecond;
	/// <summary>
	/// Local notification scheduled during the phone login; OnApplicationPause cancels it when the
	/// app resumes.
	/// </summary>
	private PRILANEXLocalNotification notify;
	/// <summary>
	/// Spinner over the leaderboard, created lazily by GetLeaderLoadingEffect; every setter
	/// tolerates it being null.
	/// </summary>
	private Transform _leaderLoadingEffect;
	/// <summary>
	/// Its parentPanel decides what Close and Play do, and its itemType names the item consumed
	/// after a buy or use confirmation.
	/// </summary>
	private WindowInfo _currentInfo = new WindowInfo();
	
	protected override void Awake(){
		base.Awake();
		
		_levelItemList = new List<LevelItemComponent>();
		
		// The panel collider starts disabled; OnPlayHeart enables it while the launch tween runs.
		PanelColliderEnable(false);
		
		_levelLeaderboardList = new List<LeaderboardComponent>();
		_leadList = new List<LeaderboardComponent>();
		
		GetLoadingEffect(loadingTran);
		
		// Clicks and drags on all five buttons go to the inherited OnClickEvent and OnDragEvent
		// handlers.
		UIEventListener.Get(_loginFBButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_loginFBButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(addLifeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(addLifeButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get (_startButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_startButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(videoButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(videoButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
		
		// The video button stays hidden until an ad is confirmed loaded.
		WidgetEnable(videoButton, false);
		isVideoButtonTrue = false;
		
		// Only with video ads switched on and a connection: an ad is preloaded if none is ready,
		// and the one-second polling that shows the button is started.
		if(GameConfigManager.Instance.toggleVideo && ConnectionCenter.GetInstance().isOnline){
			if(!AdvertisementManager.GetInstance().IsVideoavailable()){
				Debug.Log("---------------Awake LoadVideo-----------------");
				AdvertisementManager.GetInstance().LoadVideo();
			}
			UpdateVideoButton();
		}
	}
	
	protected override void EventButtonGroup(GameObject go){
		if(go == null) return;
		
		// Start, add-life and close clear canClickOrDrag before acting, so a quick second tap is
		// ignored. The video and login buttons are not gated this way.
		if(_startButton.gameObject == go){
			if(!canClickOrDrag) return;
			canClickOrDrag = false;
			PlayHandle(go);
		}else if(addLifeButton.gameObject == go){
			if(!canClickOrDrag) return;
			canClickOrDrag = false;
			AddLifeHandle(go);
		}else if(videoButton.gameObject == go){
			videoHandle(go);
		}else if(_closeButton.gameObject == go){
			if(!canClickOrDrag) return;
			canClickOrDrag = false;
			CloseHandle(go);
		}else if(_loginFBButton.gameObject == go){
			FBLoadHandle(go);
		}
	}
	
	public override void Open(WindowInfo info){
		base.Open(info);
		
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		
		PlayOpenAnimation();
		
		// Inside a level scene (its name contains "Lv_") the add-life shortcut is hidden.
		if(Application.loadedLevelName.Contains("Lv_")){
			WidgetEnable(addLifeButton, false);
		}
		
		// Shows the video button at once if an ad is already loaded. The isVideoButtonTrue check
		// avoids a second enable when polling has already shown it.
		if(GameConfigManager.Instance.toggleVideo && ConnectionCenter.GetInstance().isOnline
		   && AdvertisementManager.GetInstance().IsVideoavailable() && !isVideoButtonTrue){
			WidgetEnable(videoButton, true);
			isVideoButtonTrue = true;
			loadVideoCount = 0;
		}
		
		// Stored before initSet because PlayHandle and CloseHandle read parentPanel from it.
		_currentInfo = info;
		
		initSet(info.id);
	}
	
	private void initSet(string _id){
		_currentID = _id;
		// int.Parse throws for a non-numeric ID; "007" would be shown as level 7.
		_levelLabel.text = Language.Get<int>("LevelInfoPanel.Label.LevelGrade" , int.Parse(_currentID));
		_livesLabel.text = GameManager.Instance().EnergySystem.GetCurrentEnergyCount().ToString();
		
		LevelInfoData _currData = ConfigContext.Instance.GetLevelInfoByID(_currentID);
		
		// pushItems lists the booster IDs offered for this level. ItemSystem maps them to
		// properties, which CreateLevelItem turns into components.
		List<int> itemIDs = _currData.pushItems;
		
		CreateLevelItem(GameManager.Instance().ItemSystem.GetItemPropertyByLevelIDs(itemIDs));
		
		PlayerLevelData _temp = ConfigContext.Instance.GetPlayerInfoByID(_currentID);
		_starComponent.UpdateStars(_temp.star);
		
		// A high score of 0 is treated as never scored, so the label is hidden.
		if(_temp.highScore > 0){
			_highScoreLabel.enabled = true;
			_highScoreLabel.text = _temp.highScore.ToString();
		}else{
			_highScoreLabel.enabled = false;
		}
		
		// For a gift level, this marks it as the current gift level and sends the package request
		// with the number normalised by int.Parse ("012" is sent as "12"). The loading effect
		// stays on until OnLevelPackageToLevel or OnLevelPackageFailed switches it off.
		foreach(string giftLevelId in TileGameManager.Instance.giftLevelIds){
			if(giftLevelId == _currentID){
				TileGameManager.Instance.sentToMap = false;
				TileGameManager.Instance.curGiftLevelId = giftLevelId;
				
				string lv = int.Parse(giftLevelId).ToString();
				
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("level", lv);
				
				ConnectionManager.Instance.SentLevelpackageRequest(dic);
				
				SetLoadingEffectEnable(true);
			}
		}
		
		// The player's own avatar is loaded only on a phone with a live Facebook connection.
		if (TileGameManager.Instance.isFacebookOnPhone && ConnectionManager.Instance.connectFacebookSuc) {
			SetPlayerPicture();
		}
		
		GetLeaderboard();
	}
	
	private void SetPlayerPicture(){
		// The picture is fetched asynchronously. The callback drops null textures and checks
		// _myTexture, because the panel may be gone by the time the picture arrives.
		if (ConnectionManager.Instance.SelfInfo != null && ConnectionManager.Instance.SelfInfo.profilePictureAddress != null) {
			//ini img
			ConnectionCenter.GetInstance().GetPicByAddress(ConnectionManager.Instance.SelfInfo.profilePictureAddress, 5f, 10f,
			delegate (Texture2D obj){
				if(obj == null) return;
				if(_myTexture != null){
					_myTexture.mainTexture = obj;
				}
			});
		}
	}
	
	protected override void Start(){
		base.Start();
		// Refreshes the lives label once when the panel is first started.
		OnUpdateLivesLabel();
	}
	
	private void AddLifeHandle(GameObject go){
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		
		PlayCloseAnimation();
		
		// Waits 0.3 s, the length of the body's close slide, then hides this panel and opens the
		// backpack with this panel recorded as its parent.
		ScheduledTaskManager.main.WaitFor(0.3f).Then(delegate() {
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.LevelInfoPanel;
			
			PanelController.HidePanel(UIPanelEnum.LevelInfoPanel);
			PanelController.DisplayPanel(UIPanelEnum.BackpackPanel, info);
		});
	}
	
	private void PlayHandle(GameObject go){
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		// The game-wide list is cleared first, so boosters chosen for an earlier level do not
		// carry over.
		TileGameManager.Instance.itemDataList.Clear();
		TileGameManager.Instance.itemDataList.AddRange(useItemDataList);
		
		// When reopened from a buy or use confirmation, the item named in the WindowInfo is
		// consumed with useInGame false, and the energy check is skipped.
		if(_currentInfo.parentPanel == UIPanelEnum.SureBuyPanel
		   ||_currentInfo.parentPanel == UIPanelEnum.SureUsePanel){
			ItemStateDate _stateDate = new ItemStateDate();
			_stateDate.useInGame = false;
			GameManager.Instance().ItemSystem.UseItem(_currentInfo.itemType, _stateDate);
		}else{
			// With no energy left, the player is routed to a use dialog for FiveMoreLife if owned,
			// else for TwityNineMoreLife, else to the buy dialog. canClickOrDrag is restored
			// because the panel stays open.
			if(GameManager.Instance().EnergySystem.GetCurrentEnergyCount() <= 0){
				WindowInfo info = new WindowInfo();
				info.id = _currentID;
				info.shopTypeEnum = ShopTypeEnum.Item;
				info.parentPanel = UIPanelEnum.LevelInfoPanel;
				
				if(GameManager.Instance().ItemSystem.HasItem(ItemType.FiveMoreLife)){
					info.itemType = ItemType.FiveMoreLife;
					PanelController.DisplayPanel(UIPanelEnum.SureUsePanel, info);
				}else if(GameManager.Instance().ItemSystem.HasItem(ItemType.TwityNineMoreLife)){
					info.itemType = ItemType.TwityNineMoreLife;
					PanelController.DisplayPanel(UIPanelEnum.SureUsePanel, info);
				}else{
					info.shopTypeEnum = ShopTypeEnum.None;
					PanelController.DisplayPanel(UIPanelEnum.SureBuyPanel, info);
				}
				canClickOrDrag = true;
				return;
			}
		}
		
		// The level is recorded in both gameLevelData and TileGameManager before one energy is
		// spent. The scene itself loads later, in OnHeartPlayComplete.
		ConfigContext.Instance.gameLevelData.curPlayID = _currentID;
		
		TileGameManager.Instance.currentID = _currentID;
		GameManager.Instance().EnergySystem.RemoveEnergy(1);
		OnPlayHeart();
	}
	
	private void ClickItemHandle(GameObject go){
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		
		// Toggles a booster. If any are owned, a selected one is removed from useItemDataList, and
		// an unselected one is added with itemCount 0 and ticked. With none owned, the buy dialog
		// opens for that item type instead.
		LevelItemComponent _component = go.GetComponent<LevelItemComponent>();
		if(_component.ItemCount > 0){
			bool isAdd = false;
			for(int i=0; i<useItemDataList.Count; i++){
				if(useItemDataList[i].itemID == _component.id){
					isAdd = true;
					_component.CheckItem(false);
					useItemDataList.RemoveAt(i);
					break;
				}
			}
			if(!isAdd){
				ItemData _data = new ItemData();
				_data.itemID = _component.id;
				_data.itemCount = 0;
				useItemDataList.Add(_data);
				_component.CheckItem(true);
			}
		}else{
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.LevelInfoPanel;
			info.shopTypeEnum = ShopTypeEnum.Item;
			info.itemType = _component.itemType;
			PanelController.DisplayPanel(UIPanelEnum.SureBuyPanel, info);
		}
	}
	
	private void videoHandle(GameObject go){
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		
		// Subscribed before ShowVideo so the viewed event is not missed; OnVideoViewed removes the
		// subscription on its first call.
		AdvertisementManager.GetInstance().OnVideoAdViewed += OnVideoViewed;
		
		// The button is hidden during playback. One second later a replacement ad is requested if
		// none is ready, and polling resumes.
		WidgetEnable(videoButton, false);
		isVideoButtonTrue = false;
		AdvertisementManager.GetInstance().ShowVideo();
		
		ScheduledTaskManager.main.WaitFor(1.0f).Then(delegate() {
			if(GameConfigManager.Instance.toggleVideo && ConnectionCenter.GetInstance().isOnline){
				Debug.Log("------------videoHandle IsVideoavailable------------------ " + AdvertisementManager.GetInstance().IsVideoavailable());
				if(!AdvertisementManager.GetInstance().IsVideoavailable()){
					Debug.Log("---------------videoHandle LoadVideo-----------------");
					AdvertisementManager.GetInstance().LoadVideo();
				}
				UpdateVideoButton();
			}
		});
	}
	
	void OnVideoViewed (double watched, double length)
	{
		AdvertisementManager.GetInstance().OnVideoAdViewed -= OnVideoViewed;
		Debug.Log(watched + " " + length + " " + watched / length);
		
		// A reward needs more than 80% watched. 25 of 30 seconds gives 0.83 and pays 3 coins, both
		// locally and to the server, after one second. 24 of 30 gives exactly 0.8 and pays
		// nothing.
		if(watched / length > 0.8){
			ScheduledTaskManager.main.WaitFor(1.0f).Then(delegate() {
				GameManager.Instance().ItemSystem.AddCoin(3);
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateCoinLabel, null);
				
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("coin", "3");
				ConnectionManager.Instance.SentAddCoinsRequest(dic);
			});
		}
	}
	
	private void UpdateVideoButton(){
		// Polls once a second. While this panel is open, it shows the button when an ad is loaded.
		// Otherwise it hides the button, and after 5 empty polls in a row while online it calls
		// LoadVideo again.
		ScheduledTaskManager.main.WaitFor(1.0f).Then(delegate() {
			if(PanelController.HasPanelOpened(UIPanelEnum.LevelInfoPanel)){
				if(AdvertisementManager.GetInstance().IsVideoavailable()){
					if(!isVideoButtonTrue){
						WidgetEnable(videoButton, true);
						isVideoButtonTrue = true;
						loadVideoCount = 0;						
					}
				}else{
					if(isVideoButtonTrue){
						WidgetEnable(videoButton, false);
						isVideoButtonTrue = false;
					}
					loadVideoCount ++;
					if(loadVideoCount >= 5 && ConnectionCenter.GetInstance().isOnline){
						loadVideoCount = 0;
						AdvertisementManager.GetInstance().LoadVideo();
					}
				}
			}
			// The poll reschedules itself for as long as no ad is available, whether or not the
			// panel is open, and stops once one is.
			if(!AdvertisementManager.GetInstance().IsVideoavailable()){
				UpdateVideoButton();
			}
		});
	}
	
	private void CloseHandle(GameObject go){
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		
		PlayCloseAnimation();
		
		// From the map, the panel is hidden after the 0.3 s close slide and the map is shown
		// again. From the lose, win, buy or use popups, isBackFromGame is set and the "UITest"
		// scene is loaded. Any other parent only plays the close animation.
		if(_currentInfo.parentPanel == UIPanelEnum.MapPanel){
			ScheduledTaskManager.main.WaitFor(0.3f).Then(delegate() {
				
				PanelController.HidePanel(UIPanelEnum.LevelInfoPanel);
				WindowInfo info = new WindowInfo();
				info.parentPanel = UIPanelEnum.LevelInfoPanel;
				PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);
			});
		}else if(_currentInfo.parentPanel == UIPanelEnum.LoseTipsPanel
		   || _currentInfo.parentPanel == UIPanelEnum.SureBuyPanel
		   || _currentInfo.parentPanel == UIPanelEnum.SureUsePanel
		   || _currentInfo.parentPanel == UIPanelEnum.WinTipsPanel){
			TileGameManager.Instance.isBackFromGame = true;
			
			Loader.LoadScene("UITest");
		}
	}
	
	/// <summary>
	/// Both collider toggles do nothing when their collider is not assigned.
	/// </summary>
	private void PanelColliderEnable(bool isEnable){
		if(panelCollider == null) return;
		WidgetEnable(panelCollider.transform, isEnable);
	}
	
	private void FBColliderEnable(bool isEnable){
		if(fbCollider == null) return;
		WidgetEnable(fbCollider.transform, isEnable);
	}
	
	private void OnPlayHeart(){
		PanelColliderEnable(true);
		
		CancelPlayLeanTween(_lifeBG.gameObject);
		// The life background is shrunk to near zero, then grows back on Y over one second and on
		// X over one second after a 0.05 s delay. Completion of the X tween loads the level.
		_lifeBG.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		
		LeanTween.scaleY(_lifeBG.gameObject, 1.0f, 1.0f).setEase(CurveLibrary.Instance.curve08);
		LeanTween.scaleX(_lifeBG.gameObject, 1.0f, 1.0f).setEase(CurveLibrary.Instance.curve08)
		.setDelay(0.05f).setOnComplete(OnHeartPlayComplete).setOnCompleteParam(_currentID);
		
		// At 0.8 s, before the tween ends, the label is updated to show the energy just spent.
		ScheduledTaskManager.main.WaitFor(0.8f).Then(delegate() {
			_livesLabel.text = GameManager.Instance().EnergySystem.GetCurrentEnergyCount().ToString();
		});		
	}
	
	private void OnHeartPlayComplete(object obj){
		// playTimes is incremented first. With interstitials on, a connection and ads allowed, an
		// odd count (1, 3, ...) makes playTimes + 1 even, which destroys the banner and loads an
		// interstitial. An even count creates a banner instead.
		TileGameManager.Instance.playTimes ++;
		
		Debug.Log("Is Online : " + ConnectionCenter.GetInstance().isOnline);
		if(GameConfigManager.Instance.toggleInterstitial && ConnectionCenter.GetInstance().isOnline && ConnectionManager.Instance.advEnabled){
			if((TileGameManager.Instance.playTimes + 1) % 2 == 0){
				AdvertisementManager.GetInstance().DestroyBanner();
				AdvertisementManager.GetInstance().LoadInterstitialAd(false);
			}else{
				AdvertisementManager.GetInstance().CreateBanner();
			}
		}
		
		StatisticsManager.Instance.LogLevelPlay(_currentID);
		
		string _key = string.Empty;
		// obj is the ID passed through setOnCompleteParam, so ID "12" loads the scene "Lv_12".
		_key = (string)obj;
		Loader.LoadScene("Lv_" + _key);
	}
	
	private string LevelTargetToString(CountEnum _enum){
		string str = string.Empty;
		// None uses the same moves text as Moves. Any other enum value returns an empty string.
		switch(_enum){
			case CountEnum.None :
				str = Language.Get("LevelInfoPanel.Label.MovesTarget");
				break;
			case CountEnum.Moves :
				str = Language.Get("LevelInfoPanel.Label.MovesTarget");
				break;
			case CountEnum.Times :
				str = Language.Get("LevelInfoPanel.Label.TimedTarget");
				break;
		}
		return str;
	}
	
	private void CreateLevelItem(ItemProperty[] data){
		// A null or empty booster list returns early and leaves the components from an earlier
		// level as they were.
		if(data == null || data.Length <= 0) return;
		
		// Enough existing components are updated in place instead of instantiating new ones; those
		// past this level's boosters are hidden.
		if(_levelItemList.Count >= data.Length){
			for(int i=0; i<_levelItemList.Count; i++){
				_levelItemList[i].gameObject.SetActive(i < data.Length);
				if(i < data.Length) _levelItemList[i].UpdateComponent(data[i]);
			}
			_itemParentGrid.Reposition();
			return;
		}
		
		// Too few: the existing ones are reused and only the rest are instantiated.
		for(int i=0; i<_levelItemList.Count; i++){
			_levelItemList[i].gameObject.SetActive(true);
			_levelItemList[i].UpdateComponent(data[i]);
		}
		// The prefab is loaded once and cloned for each missing component. Only the new clones
		// subscribe ClickItemHandle; reused ones were subscribed when they were created.
		Transform go = GameObjectUtil.LoadGameObject("Component/LevelItemComponent");
		for(int i=_levelItemList.Count; i<data.Length; i++){
			LevelItemComponent levelItemCom = GameObjectUtil.InstantiateObject(go).GetComponent<LevelItemComponent>();
			levelItemCom.transform.parent = _itemParentGrid.transform;
			levelItemCom.transform.localPosition = Vector3.zero;
			levelItemCom.transform.localScale = Vector3.one;
			levelItemCom.UpdateComponent(data[i]);
			_levelItemList.Add(levelItemCom);
			UIEventListener.Get(levelItemCom.gameObject).onClick += ClickItemHandle;
		}
		// After instantiation, the grid is repositioned 0.1 s later rather than at once, as in the
		// reuse path.
		ScheduledTaskManager.main.WaitFor(0.1f).Then(delegate() {
			_itemParentGrid.Reposition();
		});
	}
	
	private void OnRefreshDestroyerItem(ItemType type){
		// Only the first component of the given type gets the current backpack count.
		for(int i=0; i<_levelItemList.Count; i++){
			if(_levelItemList[i].itemType == type){
				LevelItemComponent com = _levelItemList[i];
				com.ItemCount = GameManager.Instance().ItemSystem.GetItemCount(com.itemType);
				return;
			}
		}
	}
	
	private void OnUpdateLivesLabel(){
		_livesLabel.text = GameManager.Instance().EnergySystem.GetCurrentEnergyCount().ToString();
		// When energy is at capacity the "full" text replaces the countdown; otherwise the
		// countdown text comes from OnUpdateTimeToResumeLabel.
		if(GameManager.Instance().EnergySystem.IsEnergySpaceFull()){
			_timeToResumeLabel.text = Language.Get("MapPanel.Label.Full");
		}
	}
	
	private void OnUpdateTimeToResumeLabel(object obj){
		string _str = string.Empty;
		// obj is cast directly, so it must be a string.
		_str = (string)obj;
		_timeToResumeLabel.text = _str;
	}
	
	private void OnLevelPackageToLevel(){
		// The gift package has arrived: the loading effect goes off and the gift panel opens.
		SetLoadingEffectEnable(false);
		PanelController.DisplayPanel(UIPanelEnum.GiftPanel);
	}
	
	private void OnLevelPackageFailed(object _showExc){
		// A null argument counts as false; only a true flag shows the need-network message on the
		// gift area.
		bool _isShow = false;
		if(_showExc != null){
			_isShow = (bool)_showExc;
		}
		SetLoadingEffectEnable(false);
		if(_isShow){
			PlayException(levelGiftExceptionTran, ExceptionEnum.NeedNetwork);
		}
	}
	
	private void GetLeaderboard(){
		// Without a Facebook connection, the logged-out view is shown, and the login button is
		// hidden too when not on a phone.
		if(!ConnectionManager.Instance.connectFacebookSuc){
			WidgetEnable(loginedFBTran, false);
			WidgetEnable(unLoginFBTran, true);
			if(!TileGameManager.Instance.isFacebookOnPhone){
				WidgetEnable(_loginFBButton, false);
			}
		}else{
			WidgetEnable(unLoginFBTran, false);
			WidgetEnable(loginedFBTran, true);
			
			// When connected, any old message is hidden and the spinner is made sure to exist. The
			// level and the in-game friend IDs, joined by ConvertTool or empty when there are
			// none, are then posted. The spinner shows until OnLevelLeaderboardShow or
			// OnLeaderboardFailed.
			WidgetEnable(leaderboardExceptionTran.transform, false);
			GetLeaderLoadingEffect();
			SetLeaderLoadingEffectEnable(false);
			
			List<string> ids = SocialPlatformManager.GetInstance().GetInGameFriendsIds(0); 
			
			string idStr = string.Empty;
			if(ids != null){
				idStr = ConvertTool.GetListStringToString(ids);
			}
			
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("level", _currentID);
			dic.Add("f_openids", idStr);
			ConnectionManager.Instance.SentLevelLeaderboardRequest(dic);
			
			SetLeaderLoadingEffectEnable(true);
		}
	}
	
	public void OnLevelLeaderboardShow(object obj){
		SetLeaderLoadingEffectEnable(false);
		
		List<LeaderboardData> _list = new List<LeaderboardData>();
		if(obj != null){
			// Because of the as cast, anything other than a List<LeaderboardData> becomes null.
			_list = obj as List<LeaderboardData>;
		}
		
		_leadList.Clear();
		
		Transform go = GameObjectUtil.LoadGameObject("Component/LeaderboardComponent");

		foreach(LeaderboardData data in _list){
			LeaderboardComponent _comp = GameObjectUtil.InstantiateObject(go).GetComponent<LeaderboardComponent>();
			_comp.transform.parent = _levelLeaderboardGrid.transform;
			_comp.transform.localPosition = Vector3.zero;
			_comp.transform.localScale = Vector3.one;
			// Rank is zero-padded to two digits in the object name: rank 7 gives
			// "LeaderboardComponent-07" and rank 12 gives "LeaderboardComponent-12".
			if(data.rank < 10){
				_comp.name = "LeaderboardComponent-0" + data.rank;
			}else if(data.rank >= 10){
				_comp.name = "LeaderboardComponent-" + data.rank;
			}
			_comp.UpdateComponent(data);
			// Each row goes into both lists: _levelLeaderboardList for later destruction, and
			// _leadList for loading its picture.
			_levelLeaderboardList.Add(_comp);
			_leadList.Add(_comp);
		}
		
		_levelLeaderboardGrid.Reposition();
		_levelLeaderboardScroll.ResetPosition();
		
		// Pending picture requests are cleared before this board queues its own.
		ConnectionCenter.GetInstance().ClearPicRequestList();
		
		SetNextComponent();
	}
	
	private void SetNextComponent(){
		// The first queued row is taken off and loaded, then the rest are loaded and the list is
		// emptied, so each queued row gets SetFriendPicture once.
		if(_leadList != null && _leadList.Count > 0){
			LeaderboardComponent _com = _leadList[0];
			_leadList.RemoveAt(0);
			SetFriendPicture(_com);		
		}
		if(_leadList != null && _leadList.Count > 0){
			foreach(LeaderboardComponent _com in _leadList){
				SetFriendPicture(_com);
			}
			_leadList.Clear();
		}
	}
	
	private void SetFriendPicture(LeaderboardComponent _com){
		// The player's own row uses SelfInfo, while other rows look up friend info by openid. The
		// name and picture are set only when a non-empty picture address exists.
		if(_com.info.openid == ConnectionManager.Instance.OpenID){
			if (ConnectionManager.Instance.SelfInfo != null && !string.IsNullOrEmpty(ConnectionManager.Instance.SelfInfo.profilePictureAddress)) {
				_com._nameLabel.text = ConnectionManager.Instance.SelfInfo.nickName;
				
				ConnectionCenter.GetInstance().GetPicByAddress(ConnectionManager.Instance.SelfInfo.profilePictureAddress, 5f, 10f,
				delegate (Texture2D obj) {
					if(obj == null) return;
					if(_com != null){
						_com.PlayerPicture = obj;
					}
				});
			} 
		}else{
			SocialPlayerInfo _info = SocialPlatformManager.GetInstance().GetFriendInfoById(_com.info.openid);
			Debug.Log("_info :" + (_info != null ? _info.nickName : null));
			
			if(_info != null && !string.IsNullOrEmpty(_info.profilePictureAddress)) {
				_com._nameLabel.text = _info.nickName;
				
				ConnectionCenter.GetInstance().GetPicByAddress(_info.profilePictureAddress, 5f, 10f,
				delegate (Texture2D obj) {
					if(obj == null) return;
					if(_com != null){
						_com.PlayerPicture = obj;
					}
				});
			}
		}
	}
	
	private void OnLeaderboardFailed(){
		SetLeaderLoadingEffectEnable(false);
	}
	
	void Update () {
		// Counts the login timeout down frame by frame. When it expires without a callback having
		// cleared loginTimeOut, all four login handlers are unsubscribed, the session is logged
		// out and the need-network message is shown.
		if(loginTimeOut){
			if(countDownSecond > 0){
				countDownSecond -= Time.deltaTime;
			}else{
				loginTimeOut = false;
				SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
				SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
				SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
				SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
				
				SocialPlatformManager.GetInstance().Loggout();
				SetLeaderLoadingEffectEnable(false);
				FBColliderEnable(false);
				PlayException(leaderboardExceptionTran, ExceptionEnum.NeedNetwork);
			}
		}
	}
	
	private void FBLoadHandle(GameObject go){
		// Login requires isConnectServer and no connection already in progress. Any message still
		// showing on the leaderboard is closed first.
		if(TileGameManager.Instance.isConnectServer){
			if(ConnectionManager.Instance.isConnecting) return;
			
			SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
			
			if(isExcPlaying && leaderboardExceptionTran != null){
				CloseExcepDirectly(leaderboardExceptionTran);
			}
			
			// On a phone, the four SDK callbacks are subscribed and the spinner and FB collider
			// are shown before LoginFacebook. A 7-second timeout is then armed, and a local
			// notification is scheduled that OnApplicationPause cancels on resume.
			if(TileGameManager.Instance.isFacebookOnPhone){
				SocialPlatformManager.GetInstance().OnPlayerLoggedIn += OnPlayerLoggedIn;
				SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn += OnPlayerFailedToLoggIn;
				SocialPlatformManager.GetInstance().OnPlayerInfoArrived += OnPlayerInfoArrived;
				SocialPlatformManager.GetInstance().OnFailedToGetUserInfo += OnFailedToGetUserInfo;
				
				SetLeaderLoadingEffectEnable(true);
				FBColliderEnable(true);
				SocialPlatformManager.GetInstance().LoginFacebook();
				
				countDownSecond = 7f;
				loginTimeOut = true;
				notify = NotificationManager.GetInstance().CreateAndScheduleNotification(5, "Facebook Connection Timeout",
				"Connection to facebook timeout, please click to return to game.", true, 0);
			}else{			
				// Off a phone, the Facebook state is set directly and a login request is sent with
				// a fixed openid and the nickname "me", without the SDK.
				GetLeaderLoadingEffect();
				SetLeaderLoadingEffectEnable(true);
				FBColliderEnable(true);
				
				ConnectionManager.Instance.connectFacebookSuc = true;
				ConnectionManager.Instance.LastloginType = LoginTypeEnum.None;
				ConnectionManager.Instance.LoginTypeEnum = LoginTypeEnum.Facebook;
				
				ConnectionManager.Instance.OpenID = "21230321421101679900123321";

				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("openid", ConnectionManager.Instance.OpenID);
				dic.Add("nickname", "me");
				ConnectionManager.Instance.SentLoginRequest(dic);
			}	
		}
	}
	
	void OnPlayerLoggedIn(){
		Debug.Log("====OnPlayerLoggedIn====");
		// Only the login-result handlers are removed here. The info handlers and the timeout stay
		// active until OnPlayerInfoArrived or OnFailedToGetUserInfo.
		SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
		SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
	}
	
	void OnPlayerFailedToLoggIn(string _str){
		// The timeout is disarmed, the login handlers are removed and the need-network message is
		// shown.
		loginTimeOut = false;
		SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
		SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
		
		Debug.Log("OnPlayerFailedToLoggIn");
		SetLeaderLoadingEffectEnable(false);
		FBColliderEnable(false);
		PlayException(leaderboardExceptionTran, ExceptionEnum.NeedNetwork);
	} 
	
	void OnPlayerInfoArrived(SocialPlayerInfo _info){
		loginTimeOut = false;
		
		SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
		SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
		
		// A null player info is treated like a failure to get user info.
		if(_info == null){
			Debug.Log("OnFailedToGetUserInfo");
			SetLeaderLoadingEffectEnable(false);
			FBColliderEnable(false);
			PlayException(leaderboardExceptionTran, ExceptionEnum.NeedNetwork);
			return;
		}
		
		Debug.LogError("OnPlayerInfoArrived: " + _info.id + " " + _info.nickName);

		
		// Stores the player info, switches the login type to Facebook with LastloginType None, and
		// sends the server login with the Facebook id and nickname.
		ConnectionManager.Instance.SelfInfo = _info;
		
		ConnectionManager.Instance.connectFacebookSuc = true;
		ConnectionManager.Instance.LastloginType = LoginTypeEnum.None;
		ConnectionManager.Instance.LoginTypeEnum = LoginTypeEnum.Facebook;
		
		ConnectionManager.Instance.OpenID = _info.id;
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("openid", _info.id);
		dic.Add("nickname", _info.nickName);
		ConnectionManager.Instance.SentLoginRequest(dic);
	} 
	
	void OnFailedToGetUserInfo(string _str){
		// The timeout is disarmed, the info handlers are removed, the spinner and collider are
		// hidden and the need-network message is shown.
		loginTimeOut = false;
		Debug.LogError("OnFailedToGetUserInfo: " + _str);
		
		SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
		SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
		
		SetLeaderLoadingEffectEnable(false);
		FBColliderEnable(false);
		PlayException(leaderboardExceptionTran, ExceptionEnum.NeedNetwork);
	}
	
	private void OnSetLoadingEffect(object _obj){
		// A null argument counts as false; the spinner and FB collider are toggled together.
		bool _isSet = false;
		if(_obj != null){
			_isSet = (bool)_obj;
		}
		SetLeaderLoadingEffectEnable(_isSet);
		FBColliderEnable(_isSet);
	}
	
	//user cancell data combin
	private void OnCancelDataCombin(object _obj){
		// Shows the message only for a true flag. It then clears the Facebook connection flags,
		// falls back to the Uuid account when there was no earlier login type, and logs out of the
		// SDK.
		if(_obj != null){
			bool isShow = (bool)_obj;
			if(isShow){
				PlayException(leaderboardExceptionTran, ExceptionEnum.NeedNetwork);
			}
		}
		ConnectionManager.Instance.connectFacebookSuc = false;
		ConnectionManager.Instance.isConnecting = false;
		
		if(ConnectionManager.Instance.LastloginType == LoginTypeEnum.None){
			ConnectionManager.Instance.LoginTypeEnum = LoginTypeEnum.None;
			ConnectionManager.Instance.Account = ConnectionManager.Instance.Uuid;
		}
		
		SocialPlatformManager.GetInstance().Loggout();
	}
	
	private void OnUserLogined(){
		// Reloads energy and backpack for the account that just logged in, then refreshes the
		// leaderboard and lives.
		GameManager.Instance().EnergySystem.DeserializeEnergy();
		GameManager.Instance().EnergySystem.InitNewEnergy();
		
		GameManager.Instance().ItemSystem.DeserializeBackpack();
		
		SetLeaderLoadingEffectEnable(false);
		FBColliderEnable(false);
		
		GetLeaderboard();
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateLivesLabel, null);
		
		// Booster counts and ticks belonged to the previous account, so they are refreshed and the
		// selection is cleared. The daily-gift flags are also reset before OnRefeshAfterFB is
		// broadcast.
		foreach(LevelItemComponent _com in _levelItemList){
			_com.CheckItem(false);
			_com.ItemCount = GameManager.Instance().ItemSystem.GetItemCount(_com.itemType);
		}
		useItemDataList.Clear();
		
		ConnectionManager.Instance.isRecivingGift = false;
		TileGameManager.Instance.hasDailyGiftToGet = false;
		TileGameManager.Instance.hasGettedGift = false;
		TileGameManager.Instance.openedDailyPanel = false;
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefeshAfterFB, null);
	}
	
	private void GetLeaderLoadingEffect(){
		// The spinner is created only once, but on every call it is re-parented under
		// _leaderboardBg with an identity transform and left hidden; callers enable it afterwards.
		if(_leaderLoadingEffect == null){
			Transform loadEffect = GameObjectUtil.LoadGameObject("Effect01/Prefab/UIFx/LoadingEffect");
			_leaderLoadingEffect = GameObjectUtil.InstantiateObject(loadEffect);
		}
		_leaderLoadingEffect.parent = _leaderboardBg;
		_leaderLoadingEffect.localPosition = Vector3.zero;
		_leaderLoadingEffect.localEulerAngles = Vector3.zero;
		_leaderLoadingEffect.localScale = Vector3.one;		
		SetLeaderLoadingEffectEnable(false);
	}
	
	private void SetLeaderLoadingEffectEnable(bool isActive){
		if(_leaderLoadingEffect == null) return;
		_leaderLoadingEffect.gameObject.SetActive(isActive);
	}
	
	private void ReSet(){
		// Clears the ID, the booster ticks and selection, and the pending list, and destroys the
		// leaderboard rows. Booster components survive so CreateLevelItem can reuse them.
		_currentID = string.Empty;
		
		foreach(LevelItemComponent _com in _levelItemList){
			_com.CheckItem(false);
		}
		useItemDataList.Clear();
		
		_leadList.Clear();
		
		ClearLeaderboardItems(_levelLeaderboardList);
		
		WidgetEnable(videoButton, false);
		isVideoButtonTrue = false;
	}
	
	private void ClearLevelItems(List<LevelItemComponent> _com){
		// Both clear methods destroy each component's GameObject and empty the list, returning
		// early on a null or empty list.
		if(_com == null || _com.Count <= 0) return;
		for(int i=0; i<_com.Count; i++){
			GameObject.DestroyObject(_com[i].gameObject);
		}
		_com.Clear();
	}
	
	private void ClearLeaderboardItems(List<LeaderboardComponent> _com){
		if(_com == null || _com.Count <= 0) return;
		for(int i=0; i<_com.Count; i++){
			GameObject.DestroyObject(_com[i].gameObject);
		}
		_com.Clear();
	}
	
	void OnApplicationPause(bool pause) {
		// On resume, the timeout notification scheduled by FBLoadHandle is cancelled, if there is
		// one.
		if(!pause){
			if(notify != null){
				NotificationManager.GetInstance().CancelNotification(notify);
			}
		}
	}
	
	public override void Close(){
		// ReSet runs before base.Close so the state is cleared while the panel is still set up.
		ReSet();
		base.Close();
	}
	
	private void PlayOpenAnimation(){
		// The body slides from -700 to 0 over 0.6 s. The top anchors move from 130 to -130 and
		// from 80 to -80, the bottom anchor from -45 to 41, and the mask fades to 0.4 alpha over
		// 0.4 s.
		CurveInfo openInfo = new CurveInfo();
		openInfo.tranObj = _transform;
		openInfo.curveObj = CurveLibrary.Instance.curve06;
		openInfo.timeObj = 0.6f;
		openInfo.fromValue = -700;
		openInfo.toValue = 0;
		
		MoveHorizontalTranByCurve(openInfo);
		
		CurveInfo openInfo2 = new CurveInfo();
		openInfo2.tranObj = UpRightAnchor;
		openInfo2.curveObj = CurveLibrary.Instance.curve06;
		openInfo2.timeObj = 0.6f;
		openInfo2.fromValue = 130;
		openInfo2.toValue = -130;
		
		MoveAnchorByTop(openInfo2);
		
		CurveInfo openInfo3 = new CurveInfo();
		openInfo3.tranObj = UpLeftAnchor;
		openInfo3.curveObj = CurveLibrary.Instance.curve06;
		openInfo3.timeObj = 0.6f;
		openInfo3.fromValue = 80 ;
		openInfo3.toValue = - 80;
		
		MoveAnchorByTop(openInfo3);
		
		CurveInfo openInfo4 = new CurveInfo();
		openInfo4.tranObj = bottomAnchor;
		openInfo4.curveObj = CurveLibrary.Instance.curve06;
		openInfo4.timeObj = 0.6f;
		openInfo4.fromValue = -45;
		openInfo4.toValue = 41;
		
		MoveAnchorByButtom(openInfo4);
		
		CurveInfo maskInfo = new CurveInfo();
		maskInfo.tranObj = _mask;
		maskInfo.timeObj = 0.4f;
		maskInfo.fromValue = 0;
		maskInfo.toValue = 0.4f;
		
		PlayAlphaByCurve(maskInfo);
	}
	
	private void PlayCloseAnimation(){
		// The reverse of the open animation: the body slides out in 0.3 s and the top anchors in
		// 0.2 s, while the bottom anchor keeps curve06 and 0.6 s. The 0.3 s waits in AddLifeHandle
		// and CloseHandle match the body slide.
		CurveInfo closeInfo = new CurveInfo();
		closeInfo.tranObj = _transform;
		closeInfo.curveObj = CurveLibrary.Instance.curve07;
		closeInfo.timeObj = 0.3f;
		closeInfo.fromValue = 0;
		closeInfo.toValue = -700;
		
		MoveHorizontalTranByCurve(closeInfo);
		
		CurveInfo closeInfo2 = new CurveInfo();
		closeInfo2.tranObj = UpRightAnchor;
		closeInfo2.curveObj = CurveLibrary.Instance.curve07;
		closeInfo2.timeObj = 0.2f;
		closeInfo2.fromValue = -130;
		closeInfo2.toValue = 130;
		
		MoveAnchorByTop(closeInfo2);
		
		CurveInfo closeInfo3 = new CurveInfo();
		closeInfo3.tranObj = UpLeftAnchor;
		closeInfo3.curveObj = CurveLibrary.Instance.curve07;
		closeInfo3.timeObj = 0.2f;
		closeInfo3.fromValue = -80;
		closeInfo3.toValue = 80;
		
		MoveAnchorByTop(closeInfo3);
		
		CurveInfo closeInfo4 = new CurveInfo();
		closeInfo4.tranObj = bottomAnchor;
		closeInfo4.curveObj = CurveLibrary.Instance.curve06;
		closeInfo4.timeObj = 0.6f;
		closeInfo4.fromValue = 41;
		closeInfo4.toValue = -45;
		
		MoveAnchorByButtom(closeInfo4);
		
		CurveInfo maskInfo = new CurveInfo();
		maskInfo.tranObj = _mask;
		maskInfo.timeObj = 0.2f;
		maskInfo.fromValue = 0.4f;
		maskInfo.toValue = 0f;
		
		PlayAlphaByCurve(maskInfo);	
	}
}
