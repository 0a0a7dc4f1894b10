using System;

/// <summary>
/// Facebook sign-in. This build has no social SDK: no session is kept between starts and a login
/// fails at once, which the login screens report as a missing network.
/// </summary>
public class SocialPlatformManager
{
	private static SocialPlatformManager _instance;

	public static SocialPlatformManager GetInstance()
	{
		if(_instance == null){
			_instance = new SocialPlatformManager();
		}
		return _instance;
	}

	public event Action OnPlayerLoggedIn;
	public event Action<string> OnPlayerFailedToLoggIn;
	public event Action<SocialPlayerInfo> OnPlayerInfoArrived;
	public event Action<string> OnFailedToGetUserInfo;

	/// <summary>
	/// Answers whether a signed-in session was kept from an earlier start.
	/// </summary>
	public void SSOLoginStatusCheck(Action<bool> callback)
	{
		callback(false);
	}

	public void LoginFacebook()
	{
		if(OnPlayerFailedToLoggIn != null){
			OnPlayerFailedToLoggIn("No social platform");
		}
	}

	public void Loggout()
	{
	}
	/// <summary>
	/// The signed-in player's friends who play the game; null without a session.
	/// </summary>
	public System.Collections.Generic.List<string> GetInGameFriendsIds(int limit = 0)
	{
		return null;
	}

	public SocialPlayerInfo GetFriendInfoById(string id)
	{
		return null;
	}

	/// <summary>
	/// Sends friends an app request carrying data ("Ask:Life", "Send:Key"...); callback tells
	/// whether it went.
	/// </summary>
	public void SendAppRequest(System.Collections.Generic.List<string> friendIds, string data, Action<bool> callback)
	{
		callback(false);
	}
}
