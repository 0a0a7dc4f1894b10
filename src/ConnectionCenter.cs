using UnityEngine;
using System.Collections;

/// <summary>
/// Talks to the game server over HTTP. The server's address is the ServerUrl setting when one is
/// saved, else the one in Config/Server_Config.
/// </summary>
public class ConnectionCenter : MonoBehaviour
{
	private static ConnectionCenter _instance;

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
		StartCoroutine(Request(ServerUrl + apiPath, retryTimes, timeOut, callback));
	}

	private IEnumerator Request(string url, int retryTimes, int timeOut, System.Action<string> callback)
	{
		for(int i = 0 ; i < retryTimes ; i ++){
			WWWForm form = new WWWForm();
			form.AddField("uuid", SystemInfo.deviceUniqueIdentifier);
			WWW www = new WWW(url, form);
			float waited = 0f;
			while(!www.isDone && waited < timeOut){
				waited += Time.deltaTime;
				yield return null;
			}
			if(www.isDone && string.IsNullOrEmpty(www.error)){
				callback(www.text);
				yield break;
			}
		}
		callback(null);
	}

	/// <summary>
	/// The server answers in the local game config's own shape, so nothing needs converting.
	/// </summary>
	public string ConvertRemoteInfoToLocal(string info)
	{
		return info;
	}
	/// <summary>
	/// Whether the game is online; ads and the rate prompt need it.
	/// </summary>
	public bool isOnline;

	/// <summary>
	/// Answers the player's app requests as JSON {"data":[{"id","data"}...]}, or "" for none.
	/// </summary>
	public void CheckAppRequest(System.Action<string> callback)
	{
		callback("");
	}

	public void DeleteAppRequest(System.Collections.Generic.List<string> ids, float retry, float timeOut, System.Action<bool> callback)
	{
		if(callback != null){
			callback(false);
		}
	}

	public void GetPicByAddress(string address, float retry, float timeOut, System.Action<Texture2D> callback)
	{
		callback(null);
	}

	public void ClearPicRequestList()
	{
	}
}
