/*
 * Runs the login screen. It hides every button, then waits for three things: game config,
 * last-login info and, on phones with Facebook, a single-sign-on check. It then shows either the
 * regular login buttons or the loginDirectly/switchPlatform pair. Tourist logins either send a
 * server request or load or create local player data and enter the game scene. Facebook logins go
 * through SocialPlatformManager events, with a five-second timer and a fallback local
 * notification. Update drives both timers, which share countDownSecond; success, failure and
 * timeout all detach the same four social-platform handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginPanel : GameBasePanel
{
	/// <summary>
	/// Shown together with switchPlatformButton only when a previous Facebook session checked out;
	/// clicking it logs in with that session without choosing a login type.
	/// </summary>
	public Transform loginDirectlyButton;
	public Transform switchPlatformButton;
	public Transform loadingTran;

	/// <summary>
	/// Each entry carries a login type; Awake hides all of them until loading and the sign-on check
	/// have finished.
	/// </summary>
	public List<LoginButtonComponent> buttonList = new List<LoginButtonComponent>();
	private LoginButtonComponent _currentButton;

	/// <summary>
	/// Readiness gates: buttons appear only once config, last-login info and the sign-on check are
	/// all marked done, and whichever of them finishes last reveals them. _isSSOCheckTrue records
	/// the check's result.
	/// </summary>
	private bool _isLastInfoUpdated;
	private bool _isGameConfigGetted;
	private bool _isLoginChecked;
	private bool _isSSOCheckTrue;

	private ExceptionTran _excTran;

	/// <summary>
	/// SSOTimeOutCount and loginCountDown select which timeout Update runs; both count down
	/// countDownSecond, so starting one overwrites the other's remaining time.
	/// </summary>
	private bool SSOTimeOutCount = false;
	private float countDownSecond = 0.0f;
	private bool loginCountDown = false;
	/// <summary>
	/// Fallback notification scheduled when a Facebook login starts; it is cancelled when the app
	/// resumes or when login completes.
	/// </summary>
	private BBFLocalNotification notify;

	protected override void Awake()
	{
		base.Awake();
		UIEventListener.Get (loginDirectlyButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get (loginDirectlyButton.gameObject).onDrag += OnDragEvent;
		
		UIEventListener.Get (switchPlatformButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get (switchPlatformButton.gameObject).onDrag += OnDragEvent;
		GetLoadingEffect(loadingTran);

		// Buttons start hidden; Start and the readiness callbacks decide when they appear.
		if(buttonList != null && buttonList.Count > 0)
		{
			foreach(LoginButtonComponent bt in buttonList)
			{
				WidgetEnable(bt.buttonTran,false);
				UIEventListener.Get (bt.buttonTran.gameObject).onClick += OnClickEvent;
				UIEventListener.Get (bt.buttonTran.gameObject).onDrag += OnDragEvent;
			}
		}
	}
	
	protected override void EventButtonGroup (GameObject go)
	{
		if(go == null)
		{return;}

		if(loginDirectlyButton.gameObject == go)
		{
			LoginDirectlyHandle(go);
		}
		else if(switchPlatformButton.gameObject == go)
		{
			SwitchPlatformHandle(go);
		}
		else
		{
			// Any other sender is matched against the login buttons, and the first match starts a
			// login with that button's type.
			foreach(LoginButtonComponent bt in buttonList)
			{
				if(bt.gameObject == go)
				{
					StartHandle(go);
					break;
				}
			}
		}
	}
	public override void Open (WindowInfo info)
	{
		base.Open (info);

		// Game config completion arrives through this event; OnUserLogined detaches the handler
		// before leaving the scene.
		GameManager.Instance ().OnGameStartEvent += OnGameDataComplete;

	}

	protected override void Start ()
	{
		base.Start ();
		if(CurveLibrary.Instance.exceptionTran != null)
		{
			this._excTran = CurveLibrary.Instance.exceptionTran;
		}
		SetLoadingEffectEnable(true);
		LoginButtonsEnable(false);
		SwitchLoginButtonsEnable(false);
		// The sign-on check runs only on phones with Facebook. Elsewhere the check counts as done
		// and Facebook buttons are hidden, so only config and last-login info gate the buttons.
		if(TileGameManager.Instance.isFacebookOnPhone)
		{
			SSOLoginStatusCheck();
		}
		else
		{
			this._isLoginChecked = true;
			foreach(LoginButtonComponent bt in buttonList)
			{
				if(bt.loginEnum == LoginTypeEnum.Facebook)
				{
					bt.gameObject.SetActive(false);
				}
			}
		}
	}

	private void Update()
	{
		// Sign-on timeout: after 3 seconds (about 180 frames at 60 fps) without a callback, the
		// check is treated as failed and the handlers are detached. The _isLoginChecked test keeps
		// an answer that already arrived from being overridden. Buttons appear here only if config
		// and last-login info are already in; otherwise their callbacks show them later.
		if (SSOTimeOutCount)
		{
			if (countDownSecond  > 0) {
				countDownSecond -= Time.deltaTime;
			} else {
				this.SSOTimeOutCount = false;
				SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
				SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
				SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
				SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
				if (!this._isLoginChecked) {
					Debug.Log ("SSO Countdown : false"); 
					this._isLoginChecked = true;
					this._isSSOCheckTrue = false;
					if (this._isGameConfigGetted && this._isLastInfoUpdated) {
						SocialPlatformManager.GetInstance().Loggout();
						SetLoadingEffectEnable(false);
						SwitchLoginButtonsEnable(false);
						LoginButtonsEnable(true);
					}
				}
			}
		}

		// Facebook login timeout: after 5 seconds without user info or a failure event, this logs
		// out, restores the regular buttons and shows the network-needed message.
		if(loginCountDown)
		{
			if (countDownSecond  > 0) {
				countDownSecond -= Time.deltaTime;
			} else {
				loginCountDown = false;
				SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
				SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
				SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
				SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;		
				Debug.Log ("GetInfoInTime Countdown : false"); 
				SocialPlatformManager.GetInstance().Loggout();
				SetLoadingEffectEnable(false);
				SwitchLoginButtonsEnable(false);
				LoginButtonsEnable(true);
				PlayException(_excTran, ExceptionEnum.NeedNetwork);
			}
		}
	}

	private void SSOLoginStatusCheck()
	{
		SocialPlatformManager.GetInstance().OnPlayerLoggedIn += OnPlayerLoggedIn;
		SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn += OnPlayerFailedToLoggIn;
		SocialPlatformManager.GetInstance().OnPlayerInfoArrived += OnPlayerInfoArrived;
		SocialPlatformManager.GetInstance().OnFailedToGetUserInfo += OnFailedToGetUserInfo;
		countDownSecond = 3.0f;
		SSOTimeOutCount = true;
		// The callback acts only if the timer has not already marked the check done. On success
		// the four handlers stay attached, which LoginDirectlyHandle relies on; on failure they
		// are detached. Either way, buttons are shown only if config and last-login info are
		// already in.
		SocialPlatformManager.GetInstance ().SSOLoginStatusCheck (delegate(bool x) {
			if(!this._isLoginChecked)
			{
				this.SSOTimeOutCount = false;

				Debug.Log("SSO Call back : " + x);
				this._isLoginChecked = true;
				if(x)
				{
					this._isSSOCheckTrue = true;
					if(this._isGameConfigGetted && this._isLastInfoUpdated){
						SetLoadingEffectEnable(false);
						LoginButtonsEnable(false);
						SwitchLoginButtonsEnable(true);
					}
				}
				else
				{
					this._isSSOCheckTrue = false;
					if(this._isGameConfigGetted && this._isLastInfoUpdated){
						SetLoadingEffectEnable(false);
						SwitchLoginButtonsEnable(false);
						LoginButtonsEnable(true);
					}
					SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
					SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
					SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
					SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;	
				}
			}
		});
	}

	private void OnGameDataComplete()
	{
		Debug.Log ("OnGameDataComplete");
		this._isGameConfigGetted = true;
		// Example: if last-login info and the sign-on check are already done, this call shows the
		// buttons. A Facebook last login with a valid session gets the
		// loginDirectly/switchPlatform pair; anything else gets the regular list.
		if(this._isLastInfoUpdated && this._isLoginChecked){
			SetLoadingEffectEnable(false);
			if (ConnectionManager.Instance.LastloginType == LoginTypeEnum.Facebook && _isSSOCheckTrue){
				LoginButtonsEnable(false);
				SwitchLoginButtonsEnable(true);
			}
			else{
				SwitchLoginButtonsEnable(false);
				LoginButtonsEnable(true);
			}
		}
	}
	private void OnLastInfoUpdated()
	{
		Debug.Log ("OnLastInfoUpdated");
		this._isLastInfoUpdated = true;
		// Mirror of OnGameDataComplete for last-login info; whichever of the two arrives last
		// performs the reveal.
		if(this._isGameConfigGetted && this._isLoginChecked){
			SetLoadingEffectEnable(false);
			if (ConnectionManager.Instance.LastloginType == LoginTypeEnum.Facebook && _isSSOCheckTrue){
				LoginButtonsEnable(false);
				SwitchLoginButtonsEnable(true);
			}
			else{
				SwitchLoginButtonsEnable(false);
				LoginButtonsEnable(true);
			}
		}
	}
	private void LoginDirectlyHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		if(this.isExcPlaying && this._excTran != null)
		{
			this.CloseExcepDirectly(this._excTran);
		}
		// On phones no handlers are attached here; this uses those left attached by a successful
		// sign-on check, then starts the 5-second timer and the fallback notification.
		if(TileGameManager.Instance.isFacebookOnPhone)
		{
			SwitchLoginButtonsEnable(false);
			SetLoadingEffectEnable(true);
			SocialPlatformManager.GetInstance().LoginFacebook();
			countDownSecond = 5.0f;
			loginCountDown = true;
			notify = NotificationManager.GetInstance ().CreateAndScheduleNotification (25, "Facebook Connection Timeout", "Connection to facebook timeout, please click to return to game.", true); 
		}
		else
		{
			// Without the phone SDK, a fixed OpenID and nickname are sent to the server as a
			// Facebook login.
			SetLoadingEffectEnable(true);
			ConnectionManager.Instance.connectFacebookSuc = true;
			ConnectionManager.Instance.LoginTypeEnum = LoginTypeEnum.Facebook;
			ConnectionManager.Instance.OpenID = "21230321421101679900123321";
			Dictionary<string,string> dic = new Dictionary<string, string>();
			dic.Add("openid", ConnectionManager.Instance.OpenID);
			dic.Add("nickname","me");
			ConnectionManager.Instance.SentLoginRequest(dic);
		}
	}

	private void SwitchPlatformHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		if(this.isExcPlaying && this._excTran != null)
		{
			this.CloseExcepDirectly(this._excTran);
		}
		// Logs out of the kept session, swaps to the regular buttons and detaches the handlers, so
		// a later Facebook login attaches them fresh.
		SocialPlatformManager.GetInstance().Loggout();
		SwitchLoginButtonsEnable(false);
		LoginButtonsEnable(true);
		SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
		SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
		SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
		SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
	}

	private void StartHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		SetLoadingEffectEnable(true);
		// The sender is one of buttonList's objects, so it carries a LoginButtonComponent; login
		// types other than Tourist and Facebook start nothing here.
		this._currentButton = go.GetComponent<LoginButtonComponent>();
		if(this._currentButton.loginEnum == LoginTypeEnum.Tourist)
		{
			TouristLogin();
		}
		else if(this._currentButton.loginEnum == LoginTypeEnum.Facebook)
		{
			FaceBookLogin();
		}
	}

	private void TouristLogin()
	{
		if(TileGameManager.Instance.isConnectServer)
		{
			// A request already in flight ends the click here, so repeated taps send a single
			// request.
			if(ConnectionManager.Instance.isConnecting)
			{return;}
			if(this.isExcPlaying && this._excTran != null)
			{
				this.CloseExcepDirectly(this._excTran);
			}

			ConnectionManager.Instance.LoginTypeEnum = this._currentButton.loginEnum;
			LoginButtonsEnable(false);
			Dictionary<string,string> dic = new Dictionary<string, string>();
			// A tourist server login sends an empty openid.
			dic.Add("openid", string.Empty);
			dic.Add("nickname","me");
			ConnectionManager.Instance.SentLoginRequest(dic);
		}
		else
		{
			ConnectionManager.Instance.LoginTypeEnum = this._currentButton.loginEnum;   
			LoginButtonsEnable(false);
			// In an offline tourist login, the device Uuid becomes the account key for local save
			// data.
			ConnectionManager.Instance.Account = ConnectionManager.Instance.Uuid;

			if(TileGameManager.Instance.deleteLocalData){
				ConnectionManager.Instance.InitPlayerInfo(ConnectionManager.Instance.Account);
			}
			// A stored "1" under NewPassWord resets player info once; writing "0" back keeps the
			// reset from repeating on later logins.
			if(EasySaveManager.IsCommonInfoExist(FileEnum.CommonInfo.ToString(), "NewPassWord")){
				string tempString = EasySaveManager.LoadCommonString(FileEnum.CommonInfo.ToString(), "NewPassWord");
				if(tempString == "1"){
					ConnectionManager.Instance.InitPlayerInfo(ConnectionManager.Instance.Account);
					EasySaveManager.SaveCommonString("0",FileEnum.CommonInfo.ToString(), "NewPassWord");
				}
			}
			
			// An existing CurPlayID entry means this account's saved progress is loaded; otherwise
			// a fresh profile is created.
			if(EasySaveManager.IsInfoExist(ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "CurPlayID")){
				ConfigContext.Instance.SetPlayerInfo(ConnectionManager.Instance.Account);
			}
			else{
				ConfigContext.Instance.CreateNewPlayerInfo(ConnectionManager.Instance.Account);
			}
			
			// There is no server round trip on this path, so the game is entered at once.
			OnUserLogined();
		}
	}
	private void FaceBookLogin()
	{
		if(TileGameManager.Instance.isConnectServer)
		{
			if(ConnectionManager.Instance.isConnecting)
			{return;}
			if(this.isExcPlaying && this._excTran != null)
			{
				this.CloseExcepDirectly(this._excTran);
			}
			if(TileGameManager.Instance.isFacebookOnPhone)
			{
				// Handlers are attached before LoginFacebook so its events reach this panel; the
				// 5-second timer in Update detaches them on timeout.
				SocialPlatformManager.GetInstance().OnPlayerLoggedIn += OnPlayerLoggedIn;
				SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn += OnPlayerFailedToLoggIn;
				SocialPlatformManager.GetInstance().OnPlayerInfoArrived += OnPlayerInfoArrived;
				SocialPlatformManager.GetInstance().OnFailedToGetUserInfo += OnFailedToGetUserInfo;
				LoginButtonsEnable(false);
				SetLoadingEffectEnable(true);
				SocialPlatformManager.GetInstance().LoginFacebook();
				countDownSecond = 5.0f;
				loginCountDown = true;
				notify = NotificationManager.GetInstance ().CreateAndScheduleNotification (25, "Facebook Connection Timeout", "Connection to facebook timeout, please click to return to game.", true);
			}
			else
			{
				LoginButtonsEnable(false);
				SwitchLoginButtonsEnable(false);
				ConnectionManager.Instance.connectFacebookSuc = true;
				ConnectionManager.Instance.LoginTypeEnum = this._currentButton.loginEnum;
				ConnectionManager.Instance.OpenID = "21230321421101679900123321";
				Dictionary<string,string> dic = new Dictionary<string, string>();
				dic.Add("openid", ConnectionManager.Instance.OpenID);
				dic.Add("nickname","me");
				ConnectionManager.Instance.SentLoginRequest(dic);
			}
		}
	}
	
	private void OnPlayerLoggedIn()
	{
		Debug.Log("====OnPlayerLoggedIn====");
		// Only the login handlers are detached; the info handlers stay to receive the user info
		// that follows, and that info is what stops the timers.
		SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
		SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
	}
	
	private void OnPlayerFailedToLoggIn(string _str)
	{
		Debug.Log("====OnPlayerFailedToLoggIn====");
		// Both timers stop first so Update does not also run its timeout path.
		this.SSOTimeOutCount = false;
		loginCountDown = false;
		SocialPlatformManager.GetInstance().OnPlayerLoggedIn -= OnPlayerLoggedIn;
		SocialPlatformManager.GetInstance().OnPlayerFailedToLoggIn -= OnPlayerFailedToLoggIn;
		SocialPlatformManager.GetInstance().Loggout();
		SetLoadingEffectEnable(false);
		SwitchLoginButtonsEnable(false);
		LoginButtonsEnable(true);
		PlayException(_excTran, ExceptionEnum.NeedNetwork);
	}
	
	private void OnPlayerInfoArrived(SocialPlayerInfo _info)
	{
		SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
		SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
		this.SSOTimeOutCount = false;
		loginCountDown = false;
		// A null info is handled the same way as OnFailedToGetUserInfo.
		if(_info == null)
		{
			Debug.Log("====OnFailedToGetUserInfo");
			SetLoadingEffectEnable(false);
			LoginButtonsEnable(true);
			SwitchLoginButtonsEnable(false);
			PlayException(_excTran, ExceptionEnum.NeedNetwork);
		}
		else
		{
			Debug.Log("====OnPlayerInfoArrived: " + _info.id + " " + _info.nickName);
			// SelfInfo must be set before FacebookLoginning, which reads its id and nickname for
			// the request.
			ConnectionManager.Instance.SelfInfo = _info;
			LoginButtonsEnable(false);
			SwitchLoginButtonsEnable(false);
			FacebookLoginning();
		}
	}
	
	private void OnFailedToGetUserInfo(string _str)
	{
		SocialPlatformManager.GetInstance().OnPlayerInfoArrived -= OnPlayerInfoArrived;
		SocialPlatformManager.GetInstance().OnFailedToGetUserInfo -= OnFailedToGetUserInfo;
		this.SSOTimeOutCount = false;
		loginCountDown = false;
		Debug.Log("====OnFailedToGetUserInfo: " + _str);
		SetLoadingEffectEnable(false);
		LoginButtonsEnable(true);
		SwitchLoginButtonsEnable(false);
		PlayException(_excTran, ExceptionEnum.NeedNetwork);
	}
	
	private void FacebookLoginning()
	{
		ConnectionManager.Instance.connectFacebookSuc = true;
		ConnectionManager.Instance.LoginTypeEnum = LoginTypeEnum.Facebook;
		ConnectionManager.Instance.OpenID = ConnectionManager.Instance.SelfInfo.id;
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("openid", ConnectionManager.Instance.SelfInfo.id);
		dic.Add("nickname",ConnectionManager.Instance.SelfInfo.nickName);
		ConnectionManager.Instance.SentLoginRequest(dic);
	}

	private void OnSetLoadingEffect(object _obj) 
	{
		// A null argument counts as false; any non-null argument must be a boxed bool, or the cast
		// throws.
		bool isloading = false;
		if(_obj != null){
			isloading = (bool)_obj;
		}
		Debug.Log("OnSetLoadingEffect " + isloading);
		SetLoadingEffectEnable(isloading);
	}

	private void OnCancelDataCombin(object _obj)
	{
		// Only a true flag shows the network message; the connection state is reset in every case.
		if(_obj != null){
			bool netCancel = (bool)_obj;
			if(netCancel){
				PlayException(_excTran, ExceptionEnum.NeedNetwork);
			}
		}
		ConnectionManager.Instance.connectFacebookSuc = false;
		ConnectionManager.Instance.isConnecting = false;
		// Login type and account are reset, to None and the device Uuid, only when the last login
		// was a tourist login.
		if(ConnectionManager.Instance.LastloginType == LoginTypeEnum.Tourist){
			ConnectionManager.Instance.LoginTypeEnum = LoginTypeEnum.None;
			ConnectionManager.Instance.Account = ConnectionManager.Instance.Uuid;
		}
		SocialPlatformManager.GetInstance().Loggout();
		LoginButtonsEnable(true);
	}

	private void OnUserLogined()
	{
		Debug.Log("User Login");

		LoginButtonsEnable(false);
		SwitchLoginButtonsEnable(false);

		// Energy, coins and backpack are loaded for the logged-in account before the scene
		// changes.
		GameManager.Instance ().EnergySystem.DeserializeEnergy ();
		GameManager.Instance ().EnergySystem.InitNewEnergy ();
		GameManager.Instance ().ItemSystem.DeserializeCoinFactory ();
		GameManager.Instance ().ItemSystem.DeserializeBackpack ();

		SetLoadingEffectEnable(false);

		// Detached before leaving so that later game-start events do not reach this panel.
		GameManager.Instance ().OnGameStartEvent -= OnGameDataComplete;
		Loader.LoadScene("UITest");
		// Also clears the Facebook timeout notification once login succeeds.
		NotificationManager.GetInstance ().CancelAllNotifications ();
	}

	private void LoginButtonsEnable(bool isShow)
	{
		if(buttonList != null && buttonList.Count > 0)
		{
			foreach(LoginButtonComponent bt in buttonList)
			{
				WidgetEnable(bt.buttonTran,isShow);
			}

			// Shown buttons get a looping one-second curve animation; hiding cancels their tweens
			// so none keep running on hidden widgets.
			if(isShow)
			{
				foreach(LoginButtonComponent bt in buttonList)
				{
					CurveInfo tempCI;
					tempCI = new CurveInfo();
					tempCI.tranObj = bt.buttonTran;
					tempCI.timeObj= 1.0f;
					tempCI.curveObj = CurveLibrary.Instance.curve02;
					PlayCurveLoop(tempCI);
				}
			}
			else
			{
				foreach(LoginButtonComponent bt in buttonList)
				{
					CancelPlayLeanTween(bt.buttonTran.gameObject);
				}
			}
		}
	}

	private void SwitchLoginButtonsEnable(bool isShow)
	{
		// If either button is unassigned, nothing is shown or hidden.
		if(this.loginDirectlyButton == null || this.switchPlatformButton == null)
		{return;}
		WidgetEnable(this.loginDirectlyButton,isShow);
		WidgetEnable(this.switchPlatformButton,isShow);
		if(isShow)
		{
			CurveInfo tempCI;
			tempCI = new CurveInfo();
			tempCI.tranObj = this.loginDirectlyButton;
			tempCI.timeObj= 1.0f;
			tempCI.curveObj = CurveLibrary.Instance.curve02;
			PlayCurveLoop(tempCI);
			CurveInfo tempCI02;
			tempCI02 = new CurveInfo();
			tempCI02.tranObj = this.switchPlatformButton;
			tempCI02.timeObj= 1.0f;
			tempCI02.curveObj = CurveLibrary.Instance.curve02;
			PlayCurveLoop(tempCI02);
		}
		else
		{
			CancelPlayLeanTween(this.loginDirectlyButton.gameObject);
			CancelPlayLeanTween(this.switchPlatformButton.gameObject);
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// When the app returns to the foreground, the pending timeout notification is cancelled.
		if(!pause && notify != null)
		{
			NotificationManager.GetInstance().CancelNotification(notify);
		}
	}

	public override void Close ()
	{
		base.Close ();
	}

}
