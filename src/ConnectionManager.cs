using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniShare.Json;

/// <summary>
/// The login state and the game server's requests: the device id, the account whose data is in
/// use, how the player signed in (kept across starts), and what the server said at login (the
/// daily gift calendar, the level gifts, whether ads show). Each request's answer is applied and
/// told to the open panels by UI message. Without a server login the sync requests are not sent.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
	public static ConnectionManager Instance { get; private set; }

	private const int RETRY_TIMES = 3;
	private const int TIME_OUT = 5;

	public string Account;
	public string OpenID;
	public LoginTypeEnum LoginTypeEnum;
	public SocialPlayerInfo SelfInfo;
	public bool isConnecting;
	public bool connectFacebookSuc;
	public bool connectServerSuc;
	public bool advEnabled = true;

	public List<GiftInfoData> GiftInfoList = new List<GiftInfoData>();
	public int Today_n;
	public int Reward_n;
	public bool gettedGiftConfig;
	public bool isRecivingGift;
	public LevelGiftData levelGiftData = new LevelGiftData();

	/// <summary>
	/// The player's id on the server, sent with every request after the login.
	/// </summary>
	private string _uid;

	/// <summary>
	/// A social login's answer kept while DataRemindPanel asks which progress to keep.
	/// </summary>
	private Dictionary<string, object> _socialProfile;

	/// <summary>
	/// The coins the server holds, as far as the device knows: the login's, then each change
	/// reported.
	/// </summary>
	private int _serverCoin;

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

	#region login
	/// <summary>
	/// Logs in to the server with openid ("" for a guest) and nickname. A guest plays on the device
	/// id's data, a social player on their openid's. When a social player who already has progress
	/// on the server signs in on a device that holds guest progress, DataRemindPanel asks which to
	/// keep; otherwise the server's profile is applied and the panels hear OnUserLogined. A failed
	/// login is told by OnCancelDataCombin(true).
	/// </summary>
	public void SentLoginRequest(Dictionary<string, string> dic)
	{
		isConnecting = true;
		ConnectionCenter.GetInstance().ServerAPIRequest("/index.php/api/login", dic, RETRY_TIMES, TIME_OUT, delegate(string info) {
			Dictionary<string, object> json = Parse(info);
			if(json == null){
				LoginFailed();
				return;
			}
			_uid = json["uid"].ToString();
			if(LoginTypeEnum == LoginTypeEnum.Facebook && System.Convert.ToInt32(json["isnew"]) == 0
			   && EasySaveManager.LoadCommonString(FileEnum.CommonInfo.ToString(), "HasLocalData") == "1"){
				_socialProfile = json;
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnSetLoadingEffect, false);
				PanelController.DisplayPanel(UIPanelEnum.DataRemindPanel);
				return;
			}
			ApplyProfile(json);
		});
	}

	/// <summary>
	/// Keeps the social account's progress from the server.
	/// </summary>
	public void ToUseFBData()
	{
		EasySaveManager.SaveCommonString("0", FileEnum.CommonInfo.ToString(), "HasLocalData");
		ApplyProfile(_socialProfile);
	}

	/// <summary>
	/// Keeps the guest progress on this device: it becomes the social account's, here and on the
	/// server.
	/// </summary>
	public void ToSetUuidDataToFB()
	{
		EasySaveManager.SaveCommonString("0", FileEnum.CommonInfo.ToString(), "HasLocalData");
		EasySaveManager.CopyAccount(Uuid, OpenID);
		Account = OpenID;
		ConfigContext.Instance.SetPlayerInfo(Account);
		GameManager.Instance().ItemSystem.DeserializeCoinFactory();

		Dictionary<string, object> levels = new Dictionary<string, object>();
		foreach(PlayerLevelData data in ConfigContext.Instance.gameLevelData.playerLevelDataList){
			if(data.passed){
				Dictionary<string, object> level = new Dictionary<string, object>();
				level["star"] = data.star;
				level["score"] = data.highScore;
				levels[int.Parse(data.id).ToString()] = level;
			}
		}
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("coin", GameManager.Instance().ItemSystem.GetAllCoin().ToString());
		dic.Add("area_lock", JsonWriter.Serialize(ConfigContext.Instance.GetAreaLockData()));
		dic.Add("areakey", EasySaveManager.LoadInt(Account, FileEnum.PlayerInfo.ToString(), "AreaKeyCount").ToString());
		dic.Add("levels", JsonWriter.Serialize(levels));
		SendRequest("bind", dic, delegate(Dictionary<string, object> json) {
			if(json == null){
				LoginFailed();
				return;
			}
			ApplyProfile(json);
		});
	}

	private void LoginFailed()
	{
		isConnecting = false;
		connectServerSuc = false;
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnSetLoadingEffect, false);
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnCancelDataCombin, true);
	}

	/// <summary>
	/// Makes the server's profile the account's: its passed levels and open areas are added to what
	/// the device holds, its area keys, coins and items replace the device's, then the gift
	/// calendar, the level gifts and the ads flag are taken in.
	/// </summary>
	private void ApplyProfile(Dictionary<string, object> json)
	{
		Account = LoginTypeEnum == LoginTypeEnum.Facebook ? OpenID : Uuid;
		string info = FileEnum.PlayerInfo.ToString();
		if(!EasySaveManager.IsInfoExist(Account, info, "CurPlayID")){
			ConfigContext.Instance.CreateNewPlayerInfo(Account);
		}
		ConfigContext.Instance.SetPlayerInfo(Account);
		LevelData levelData = ConfigContext.Instance.gameLevelData;

		Dictionary<string, object> levels = json["levels"] as Dictionary<string, object>;
		string lastPassed = null;
		for(int i = 0 ; i < levelData.playerLevelDataList.Count ; i ++){
			PlayerLevelData data = levelData.playerLevelDataList[i];
			object level;
			if(levels.TryGetValue(int.Parse(data.id).ToString(), out level)){
				Dictionary<string, object> result = (Dictionary<string, object>)level;
				data.passed = true;
				data.locked = false;
				data.visiable = true;
				data.star = Mathf.Max(data.star, System.Convert.ToInt32(result["star"]));
				data.highScore = Mathf.Max(data.highScore, System.Convert.ToInt32(result["score"]));
				ConfigContext.Instance.SavePlayerInfo(data);
			}
			if(data.passed){
				lastPassed = data.id;
			}
		}
		string next = lastPassed == null ? string.Empty : ConfigContext.Instance.GetNextIDByID(lastPassed);
		if(next != string.Empty && int.Parse(next) > int.Parse(levelData.newID)){
			PlayerLevelData nextData = ConfigContext.Instance.GetPlayerInfoByID(next);
			nextData.locked = false;
			nextData.visiable = true;
			ConfigContext.Instance.SavePlayerInfo(nextData);
			levelData.curPlayID = levelData.newID = next;
			levelData.oldPassedID = lastPassed;
			EasySaveManager.SaveString(next, Account, info, "CurPlayID");
			EasySaveManager.SaveString(next, Account, info, "NewID");
			EasySaveManager.SaveString(lastPassed, Account, info, "OldPassedID");
		}

		// Areas are numbered by their place in the area list, as GetAreaLockData writes them.
		string[] areaKeys = { "AreaOne", "AreaTwo", "AreaThree", "AreaFour", "AreaFive" };
		foreach(string area in json["area_lock"].ToString().Split(',')){
			string[] pair = area.Split('_');
			int index;
			if(pair.Length == 2 && pair[1] == "1" && int.TryParse(pair[0], out index) && index >= 1 && index <= ConfigContext.Instance.configFiles.areaData.Count){
				ConfigContext.Instance.OpenAreaByArea(ConfigContext.Instance.configFiles.areaData[index - 1].area, true);
				EasySaveManager.SaveInt(1, Account, info, areaKeys[index - 1]);
			}
		}
		EasySaveManager.SaveInt(System.Convert.ToInt32(json["areakey"]), Account, info, "AreaKeyCount");

		ItemSystem items = GameManager.Instance().ItemSystem;
		items.DeserializeCoinFactory();
		items.AddCoin(System.Convert.ToInt32(json["coin"]) - items.GetAllCoin());
		_serverCoin = items.GetAllCoin();
		items.DeserializeBackpack();
		Dictionary<string, object> owned = (Dictionary<string, object>)json["items"];
		foreach(ItemProperty item in items.GetItemPropertyList()){
			object count;
			owned.TryGetValue(item.id.ToString(), out count);
			items.AddItemNotSentServer(item.itemType, System.Convert.ToInt32(count) - items.GetItemCount(item.itemType));
		}

		advEnabled = System.Convert.ToInt32(json["rmads"]) != 1;
		ReadGiftCalendar(json["gift"] as Dictionary<string, object>);
		levelGiftData = new LevelGiftData();
		levelGiftData.giftDic = json["levelgift"] as Dictionary<string, object>;
		foreach(object id in (object[])json["levelpackage"]){
			levelGiftData.levelpackageIds.Add(id.ToString());
		}

		LastloginType = LoginTypeEnum;
		connectServerSuc = true;
		isConnecting = false;
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUserLogined);
	}

	private void ReadGiftCalendar(Dictionary<string, object> gift)
	{
		Today_n = System.Convert.ToInt32(gift["today_n"]);
		Reward_n = System.Convert.ToInt32(gift["reward_n"]);
		GiftInfoList = new List<GiftInfoData>();
		foreach(object o in (object[])gift["list"]){
			Dictionary<string, object> day = (Dictionary<string, object>)o;
			GiftInfoData data = new GiftInfoData();
			data.day = System.Convert.ToInt32(day["day"]);
			data.login = System.Convert.ToInt32(day["login"]);
			data.status = System.Convert.ToInt32(day["status"]);
			data.giftData.giftID = System.Convert.ToInt32(day["giftID"]);
			data.giftData.giftCount = System.Convert.ToInt32(day["giftCount"]);
			GiftInfoList.Add(data);
		}
		gettedGiftConfig = true;
	}
	#endregion

	#region sync
	/// <summary>
	/// Reports the area keys left.
	/// </summary>
	public void SentAreaKeyRequest(Dictionary<string, string> dic)
	{
		SendSync("areakey", dic);
	}

	/// <summary>
	/// Reports which areas are open, as GetAreaLockData writes it.
	/// </summary>
	public void SentAreaLockRequest(Dictionary<string, string> dic)
	{
		SendSync("arealock", dic);
	}

	/// <summary>
	/// Reports a change of coins ("coin", signed) already made on the device.
	/// </summary>
	public void SentAddCoinsRequest(Dictionary<string, string> dic)
	{
		_serverCoin += int.Parse(dic["coin"]);
		SendSync("addcoins", dic);
	}

	/// <summary>
	/// Reports items bought ("item" id, "count") and what they cost: the coins the device has lost
	/// since the server last heard of them (none for a real-money buy).
	/// </summary>
	public void SentBuyItemRequest(Dictionary<string, string> dic)
	{
		int coin = GameManager.Instance().ItemSystem.GetAllCoin();
		dic.Add("coin", (coin - _serverCoin).ToString());
		_serverCoin = coin;
		SendSync("buyitem", dic);
	}

	/// <summary>
	/// Reports that ads were removed ("rmads").
	/// </summary>
	public void SentDeleteAdvRequest(Dictionary<string, string> dic)
	{
		SendSync("deleteadv", dic);
	}

	/// <summary>
	/// Reports a level's result: level, star, score, score_sum and the tools used.
	/// </summary>
	public void SentLevelInfoRequest(Dictionary<string, string> dic)
	{
		SendSync("levelinfo", dic);
	}

	private void SendSync(string api, Dictionary<string, string> dic)
	{
		if(!connectServerSuc){
			return;
		}
		SendRequest(api, dic, delegate(Dictionary<string, object> json) {});
	}
	#endregion

	#region rewards
	/// <summary>
	/// Claims the gift of level curGiftLevelId: its items go to the backpack and to
	/// TileGameManager.levelgiftList, the level leaves giftLevelIds, and the panel that asked
	/// (the map when sentToMap) opens GiftPanel.
	/// </summary>
	public void SentLevelpackageRequest(Dictionary<string, string> dic)
	{
		if(!connectServerSuc){
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLevelPackageFailed, false);
			return;
		}
		SendRequest("levelpackage", dic, delegate(Dictionary<string, object> json) {
			if(json == null){
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLevelPackageFailed, true);
				return;
			}
			TileGameManager.Instance.levelgiftList = new List<ItemProperty>();
			foreach(object o in (object[])json["gifts"]){
				Dictionary<string, object> gift = (Dictionary<string, object>)o;
				ItemType type = GameManager.Instance().ItemSystem.GetItemTypeByID(System.Convert.ToInt32(gift["giftID"]));
				int count = System.Convert.ToInt32(gift["giftCount"]);
				GameManager.Instance().ItemSystem.AddItemNotSentServer(type, count);
				ItemProperty shown = GameManager.Instance().ItemSystem.GetItemPropertyByType(type);
				ItemProperty item = new ItemProperty();
				item.id = shown.id;
				item.name = shown.name;
				item.description = shown.description;
				item.texture = shown.texture;
				item.price = shown.price;
				item.conbinQuantity = count;
				TileGameManager.Instance.levelgiftList.Add(item);
			}
			levelGiftData.levelpackageIds.Add(dic["level"]);
			TileGameManager.Instance.giftLevelIds.Remove(TileGameManager.Instance.curGiftLevelId);
			NotifyUtil.SendNotifyToUI(TileGameManager.Instance.sentToMap ? UIMessageEnum.OnLevelPackageToMap : UIMessageEnum.OnLevelPackageToLevel);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnClosedGiftPic);
		});
	}

	/// <summary>
	/// Claims today's gift of the calendar: its items go to the backpack.
	/// </summary>
	public void SentDayRewardRequest()
	{
		if(!connectServerSuc){
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnDayRewardFailed);
			return;
		}
		SendRequest("dayreward", new Dictionary<string, string>(), delegate(Dictionary<string, object> json) {
			if(json == null){
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnDayRewardFailed);
				return;
			}
			Dictionary<string, object> gift = (Dictionary<string, object>)json["gift"];
			ItemType type = GameManager.Instance().ItemSystem.GetItemTypeByID(System.Convert.ToInt32(gift["giftID"]));
			GameManager.Instance().ItemSystem.AddItemNotSentServer(type, System.Convert.ToInt32(gift["giftCount"]));
			TileGameManager.Instance.hasGettedGift = true;
			isRecivingGift = true;
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnDailyGiftReceiveSuc);
		});
	}

	/// <summary>
	/// After a paid coin pack ("shop_id"), the server credits its coins.
	/// </summary>
	public void SentRechargeRequest(Dictionary<string, string> dic)
	{
		SendRequest("recharge", dic, delegate(Dictionary<string, object> json) {
			if(json == null){
				return;
			}
			GameManager.Instance().ItemSystem.AddCoin(System.Convert.ToInt32(json["coin"]));
			_serverCoin += System.Convert.ToInt32(json["coin"]);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateCoinLabel);
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBuySuccessInShop);
		});
	}
	#endregion

	#region friends
	/// <summary>
	/// The level's best scores among the player and the friends in f_openids, best first.
	/// </summary>
	public void SentLevelLeaderboardRequest(Dictionary<string, string> dic)
	{
		SendRequest("leaderboard", dic, delegate(Dictionary<string, object> json) {
			if(json == null){
				NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLeaderboardFailed);
				return;
			}
			List<LeaderboardData> list = new List<LeaderboardData>();
			foreach(object o in (object[])json["list"]){
				Dictionary<string, object> row = (Dictionary<string, object>)o;
				LeaderboardData data = new LeaderboardData();
				data.rank = System.Convert.ToInt32(row["rank"]);
				data.openid = row["openid"].ToString();
				data.nickname = row["nickname"] == null ? string.Empty : row["nickname"].ToString();
				data.score = System.Convert.ToInt32(row["score"]);
				list.Add(data);
			}
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnLevelLeaderboardShow, list);
		});
	}

	/// <summary>
	/// The last level each friend in f_openids reached.
	/// </summary>
	public void SentFriendProgressRequest(Dictionary<string, string> dic)
	{
		SendRequest("friendprogress", dic, delegate(Dictionary<string, object> json) {
			if(json == null){
				return;
			}
			List<FriendsPosInfo> list = new List<FriendsPosInfo>();
			foreach(object o in (object[])json["list"]){
				Dictionary<string, object> row = (Dictionary<string, object>)o;
				FriendsPosInfo info = new FriendsPosInfo();
				info.openid = row["openid"].ToString();
				info.lastLevel = row["lastLevel"].ToString();
				list.Add(info);
			}
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnGetFriendsProgress, list);
		});
	}
	#endregion

	/// <summary>
	/// Posts to /index.php/api/&lt;api&gt; as the logged-in player; callback gets the answer, or
	/// null when it failed or the server refused.
	/// </summary>
	private void SendRequest(string api, Dictionary<string, string> dic, System.Action<Dictionary<string, object>> callback)
	{
		Dictionary<string, string> form = new Dictionary<string, string>(dic);
		form["uid"] = _uid;
		ConnectionCenter.GetInstance().ServerAPIRequest("/index.php/api/" + api, form, RETRY_TIMES, TIME_OUT, delegate(string info) {
			callback(Parse(info));
		});
	}

	private static Dictionary<string, object> Parse(string info)
	{
		if(string.IsNullOrEmpty(info)){
			return null;
		}
		Dictionary<string, object> json = JsonReader.Deserialize<Dictionary<string, object>>(info);
		if(System.Convert.ToInt32(json["code"]) != 0){
			Debug.Log("Server: " + json["msg"]);
			return null;
		}
		return json;
	}
}
