using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The login state: the device id, the account whose data is in use, how the player signed in
/// and, kept across starts, how they signed in last time. At start it tells the open panels that
/// the last-login info is in.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
	public static ConnectionManager Instance { get; private set; }

	public string Account;
	public string OpenID;
	public LoginTypeEnum LoginTypeEnum;
	public SocialPlayerInfo SelfInfo;
	public bool isConnecting;
	public bool connectFacebookSuc;
	public bool connectServerSuc;

	/// <summary>
	/// The device id; an offline guest's account is this id.
	/// </summary>
	public string Uuid
	{
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	/// <summary>
	/// How the player signed in last time; None before the first login.
	/// </summary>
	public LoginTypeEnum LastloginType
	{
		get { return (LoginTypeEnum)PlayerPrefs.GetInt("LastloginType", (int)LoginTypeEnum.None); }
		set { PlayerPrefs.SetInt("LastloginType", (int)value); }
	}

	void Awake()
	{
		Instance = this;
		Account = Uuid;
	}

	// Sent a frame after the scene's start, once its panels have started.
	IEnumerator Start()
	{
		yield return null;
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLastInfoUpdated);
	}

	/// <summary>
	/// Wipes the account's saved data and gives it a new profile.
	/// </summary>
	public void InitPlayerInfo(string account)
	{
		EasySaveManager.DeleteAccount(account);
		ConfigContext.Instance.CreateNewPlayerInfo(account);
	}

	/// <summary>
	/// A server login. Without a connection to the game server the login fails: the panels hear
	/// OnCancelDataCombin and show that a network is needed.
	/// </summary>
	public void SentLoginRequest(Dictionary<string, string> dic)
	{
		isConnecting = false;
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnCancelDataCombin, true);
	}

	/// <summary>
	/// Reports the area keys to the game server; offline there is no one to tell.
	/// </summary>
	public void SentAreaKeyRequest(Dictionary<string, string> dic)
	{
	}
	public bool advEnabled;

	/// <summary>
	/// The seven-day gift calendar from the server: today's day, the next day to reward, whether
	/// the calendar came and whether a claim was answered.
	/// </summary>
	public List<GiftInfoData> GiftInfoList = new List<GiftInfoData>();
	public int Today_n;
	public int Reward_n;
	public bool gettedGiftConfig;
	public bool isRecivingGift;

	public LevelGiftData levelGiftData = new LevelGiftData();

	public void SentAreaLockRequest(Dictionary<string, string> dic)
	{
	}

	public void SentAddCoinsRequest(Dictionary<string, string> dic)
	{
	}

	public void SentFriendProgressRequest(Dictionary<string, string> dic)
	{
	}

	/// <summary>
	/// Claims a level's gift package; offline the claim fails.
	/// </summary>
	public void SentLevelpackageRequest(Dictionary<string, string> dic)
	{
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLevelPackageFailed, false);
	}

	/// <summary>
	/// Claims today's gift; offline the claim fails.
	/// </summary>
	public void SentDayRewardRequest()
	{
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnDayRewardFailed);
	}
}
