using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Talks to the game server over HTTP. The server's address is the ServerUrl setting when one is
/// saved, else the one in Config/Server_Config. It also fetches pictures and reads and deletes the
/// app requests friends sent through the social platform.
/// </summary>
public class ConnectionCenter : MonoBehaviour
{
	private static ConnectionCenter _instance;

	/// <summary>
	/// Whether the last answer from the server came through.
	/// </summary>
	public bool isOnline;

	/// <summary>
	/// Raised by ClearPicRequestList; a fetch started before the raise calls nobody back.
	/// </summary>
	private int _picRequestRound;

	public static ConnectionCenter GetInstance()
	{
		if(_instance == null){
			GameObject go = new GameObject("ConnectionCenter");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<ConnectionCenter>();
		}
		return _instance;
	}

	private string ServerUrl
	{
		get
		{
			if(PlayerPrefs.HasKey("ServerUrl")){
				return PlayerPrefs.GetString("ServerUrl");
			}
			string config = SaveLoadManager.GetResourcesString("Config/Server_Config");
			return UniShare.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(config)["serverUrl"].ToString();
		}
	}

	/// <summary>
	/// Posts to the server's apiPath, trying up to retryTimes times and waiting at most timeOut
	/// seconds each time. callback gets the answer, or null when every try failed.
	/// </summary>
	public void ServerAPIRequest(string apiPath, int retryTimes, int timeOut, System.Action<string> callback)
	{
		ServerAPIRequest(apiPath, new Dictionary<string, string>(), retryTimes, timeOut, callback);
	}

	/// <summary>
	/// The same, posting fields along with the device id.
	/// </summary>
	public void ServerAPIRequest(string apiPath, Dictionary<string, string> fields, int retryTimes, int timeOut, System.Action<string> callback)
	{
		StartCoroutine(Request(ServerUrl + apiPath, fields, retryTimes, timeOut, callback));
	}

	private IEnumerator Request(string url, Dictionary<string, string> fields, int retryTimes, int timeOut, System.Action<string> callback)
	{
		for(int i = 0 ; i < retryTimes ; i ++){
			WWWForm form = new WWWForm();
			form.AddField("uuid", SystemInfo.deviceUniqueIdentifier);
			foreach(KeyValuePair<string, string> kv in fields){
				form.AddField(kv.Key, kv.Value);
			}
			WWW www = new WWW(url, form);
			float waited = 0f;
			while(!www.isDone && waited < timeOut){
				waited += Time.deltaTime;
				yield return null;
			}
			if(www.isDone && string.IsNullOrEmpty(www.error)){
				isOnline = true;
				callback(www.text);
				yield break;
			}
		}
		isOnline = false;
		callback(null);
	}

	/// <summary>
	/// Fetches a picture; callback gets null when the address is empty or the fetch fails in time.
	/// </summary>
	public void GetPicByAddress(string url, float waitTime, float timeOut, System.Action<Texture2D> callback)
	{
		if(string.IsNullOrEmpty(url)){
			callback(null);
			return;
		}
		StartCoroutine(PicRequest(url, timeOut, callback));
	}

	private IEnumerator PicRequest(string url, float timeOut, System.Action<Texture2D> callback)
	{
		int round = _picRequestRound;
		WWW www = new WWW(url);
		float waited = 0f;
		while(!www.isDone && waited < timeOut){
			waited += Time.deltaTime;
			yield return null;
		}
		if(round == _picRequestRound){
			callback(www.isDone && string.IsNullOrEmpty(www.error) ? www.texture : null);
		}
	}

	/// <summary>
	/// Drops the pictures still being fetched; their callbacks are not called.
	/// </summary>
	public void ClearPicRequestList()
	{
		_picRequestRound++;
	}

	/// <summary>
	/// callback gets the player's app requests as {"data":[{"id","data","from"}]}, or "" for none.
	/// </summary>
	public void CheckAppRequest(System.Action<string> callback)
	{
		callback(SocialSdk.Requests());
	}

	/// <summary>
	/// Deletes the app requests once read. Each "Send:Key" among them is an area key a friend gave:
	/// it is added to the account's keys and the map is told.
	/// </summary>
	public void DeleteAppRequest(List<string> ids, float waitTime, float timeOut, System.Action<bool> callback)
	{
		int keys = 0;
		foreach(string data in SocialSdk.DeleteRequests(ids)){
			if(data == "Send:Key"){
				keys++;
			}
		}
		if(keys > 0){
			string account = ConnectionManager.Instance.Account;
			keys += EasySaveManager.LoadInt(account, FileEnum.PlayerInfo.ToString(), "AreaKeyCount");
			EasySaveManager.SaveInt(keys, account, FileEnum.PlayerInfo.ToString(), "AreaKeyCount");
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("areakey", keys.ToString());
			ConnectionManager.Instance.SentAreaKeyRequest(dic);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshAreaKey);
		}
		callback(true);
	}

	/// <summary>
	/// The server answers in the local game config's own shape, so nothing needs converting.
	/// </summary>
	public string ConvertRemoteInfoToLocal(string info)
	{
		return info;
	}
}
