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

	/// <summary>
	/// Ads are shown until the player removes them.
	/// </summary>
	public bool advEnabled = true;
	public bool isRecivingGift;

	/// <summary>
	/// Asks the server for a level's gift package; without a server there is none.
	/// </summary>
	public void SentLevelpackageRequest(Dictionary<string, string> dic)
	{
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLevelPackageFailed, false);
	}

	/// <summary>
	/// Asks the server for a level's leaderboard; without a server it fails.
	/// </summary>
	public void SentLevelLeaderboardRequest(Dictionary<string, string> dic)
	{
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLeaderboardFailed);
	}

	/// <summary>
	/// Reports a coin change already made on the device; offline there is no one to tell.
	/// </summary>
	public void SentAddCoinsRequest(Dictionary<string, string> dic)
	{
	}

	/// <summary>
	/// Asks the server to credit a paid coin pack; offline there is no one to credit it.
	/// </summary>
	public void SentRechargeRequest(Dictionary<string, string> dic)
	{
	}

	/// <summary>
	/// Reports that ads were removed; offline there is no one to tell.
	/// </summary>
	public void SentDeleteAdvRequest(Dictionary<string, string> dic)
	{
	}

	/// <summary>
	/// Reports a level result or an item used; offline there is no one to tell.
	/// </summary>
	public void SentLevelInfoRequest(Dictionary<string, string> dic)
	{
	}
}
