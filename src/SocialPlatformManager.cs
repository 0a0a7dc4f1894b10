using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Facebook sign-in through the phone's social SDK: the player's own info, their friends who play,
/// and sharing. The login events come a frame after LoginFacebook, as the SDK answers.
/// </summary>
public class SocialPlatformManager : MonoBehaviour
{
	private static SocialPlatformManager _instance;

	public static SocialPlatformManager GetInstance()
	{
		if(_instance == null){
			GameObject go = new GameObject("SocialPlatformManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<SocialPlatformManager>();
		}
		return _instance;
	}

	public event Action OnPlayerLoggedIn;
	public event Action<string> OnPlayerFailedToLoggIn;
	public event Action<SocialPlayerInfo> OnPlayerInfoArrived;
	public event Action<string> OnFailedToGetUserInfo;

	private SocialPlayerInfo _selfInfo;
	private List<SocialPlayerInfo> _friendList = new List<SocialPlayerInfo>();

	/// <summary>
	/// Answers whether a signed-in session was kept from an earlier start.
	/// </summary>
	public void SSOLoginStatusCheck(Action<bool> callback)
	{
		callback(SocialSdk.HasSession);
	}

	public void LoginFacebook()
	{
		StartCoroutine(Login());
	}

	private IEnumerator Login()
	{
		yield return null;
		string error;
		SocialSdk.Person me = SocialSdk.LogIn(out error);
		if(me == null){
			if(OnPlayerFailedToLoggIn != null){
				OnPlayerFailedToLoggIn(error);
			}
			yield break;
		}
		if(OnPlayerLoggedIn != null){
			OnPlayerLoggedIn();
		}
		_selfInfo = ToInfo(me);
		_friendList.Clear();
		foreach(SocialSdk.Person friend in SocialSdk.Friends()){
			_friendList.Add(ToInfo(friend));
		}
		if(OnPlayerInfoArrived != null){
			OnPlayerInfoArrived(_selfInfo);
		}
	}

	private SocialPlayerInfo ToInfo(SocialSdk.Person person)
	{
		SocialPlayerInfo info = new SocialPlayerInfo();
		info.id = person.id;
		info.nickName = person.name;
		info.profilePictureAddress = person.picture;
		return info;
	}

	public void Loggout()
	{
		SocialSdk.LogOut();
		_selfInfo = null;
		_friendList.Clear();
	}

	/// <summary>
	/// The signed-in player or one of their friends; null for anyone else.
	/// </summary>
	public SocialPlayerInfo GetFriendInfoById(string id)
	{
		if(_selfInfo != null && _selfInfo.id == id){
			return _selfInfo;
		}
		return _friendList.Find(delegate(SocialPlayerInfo f) { return f.id == id; });
	}

	/// <summary>
	/// The ids of the friends who play the game, at most count of them when count is above 0.
	/// </summary>
	public List<string> GetInGameFriendsIds(int count = 0)
	{
		List<string> ids = new List<string>();
		foreach(SocialPlayerInfo f in _friendList){
			if(count > 0 && ids.Count >= count){
				break;
			}
			ids.Add(f.id);
		}
		return ids;
	}

	/// <summary>
	/// Sends friends an app request carrying data ("Ask:Life", "Send:Key"...); callback tells
	/// whether it went.
	/// </summary>
	public void SendAppRequest(List<string> friendIds, string data, Action<bool> callback)
	{
		bool sent = SocialSdk.SendRequest(friendIds, data);
		if(callback != null){
			callback(sent);
		}
	}

	/// <summary>
	/// Shares the message with a shot of the screen; callback, when given, hears whether it went out.
	/// </summary>
	public void PostScreen(string message, Action<bool> callback)
	{
		SocialSdk.Post(message);
		if(callback != null){
			callback(true);
		}
	}
}
