/*
 * Builds the game's runtime configuration from JSON and hands it out through a lazily created
 * singleton. Local JSON is read from a resource named after the config manager's current config
 * name. Remote JSON comes from the server through ConnectionCenter and is converted before
 * parsing. Both kinds reach a parser that fills a GameConfigData with keys, toggles and enum
 * choices, then picks store, ad, notify and rate-me objects for each. Ad provider objects live on
 * the config manager and are built at most once per provider, guarded by flags on this instance,
 * so later parses and other ad slots reuse them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniShare.Json;

/// <summary>
/// Holds the paths, the per-provider init flags and the store product config name, all of which
/// outlive a single parse. Because GetInstance returns one shared instance, these values carry over
/// between parses for the rest of the run.
/// </summary>
public class ConfigDataCenter : CenterBase {
	
	/// <summary>
	/// Folder under Application.dataPath that SaveCurrentLocalGameConfigDataTo writes into; it ends
	/// in a slash so a name and ".txt" can be appended directly.
	/// </summary>
	private string gameConfigPath;
	/// <summary>
	/// Both player files sit in a PlayerInfos folder under Application.persistentDataPath, apart
	/// from the config files under dataPath.
	/// </summary>
	private string socialPlatformPath;
	private string playerDataPath;
	

	/// <summary>
	/// Stays null until InitPlayerData runs; GetPlayerData returns whatever is here.
	/// </summary>
	private PlayerData currentPlayerData;

	public System.Action OnDataCenterInitComplete;

	public System.Action<string> requestCallback;

	/// <summary>
	/// Resource name of the product list for the chosen store. InitStore assigns it only for stores
	/// that have a product list, so with None, AppStore or MacStore it keeps the value left by an
	/// earlier parse, or null.
	/// </summary>
	public string productConfigPath;

	public ConfigDataCenter () {
		gameConfigPath = Application.dataPath + "/Resources/GameConfig/";
		socialPlatformPath = Application.persistentDataPath +"/PlayerInfos/socialPlatform.txt";
		playerDataPath = Application.persistentDataPath +"/PlayerInfos/playerData.txt";

		// Only five of the eight provider flags are set here; adMobBannerInited, inmobiInited and
		// nativeXInited start false as bool defaults, so every provider starts out unbuilt.
		chartboostInited = false;
		adMobInterstitialInited = false;
		tapjoyInited = false;
		vungleInited = false;
		tapForTapInited = false;
	}

	private static ConfigDataCenter _instance;

	/// <summary>
	/// Creates the instance on the first call and returns that same object afterwards, so every
	/// caller shares the init flags and productConfigPath.
	/// </summary>
	public static ConfigDataCenter GetInstance() {
		if (_instance == null) {
			_instance = new ConfigDataCenter ();
		}
		return _instance;
	}
	
	public void InitDataCenter () {
	}
	
	#region socialPlatform

	public void SetCurrentSocialPlatformType (SocialPlatformEnum platformType) {
		// Stores the platform as its enum name text, so reading it back requires parsing that name
		// into SocialPlatformEnum.
		SaveLoadManager.SaveString(platformType.ToString() , socialPlatformPath , true);
	}
	
	#endregion
	
	#region player data
	
	public void InitPlayerData (string id) {
		// Replaces any earlier player object, so data held from a previous call is dropped here.
		currentPlayerData = new PlayerData();
		if (SaveLoadManager.Exists(playerDataPath)) {

		} else {

		}
	}
	
	#endregion
	
	
	#region ConfigCenter
	
	/// <summary>
	/// Gets the current local game config data from local gameConfig file.
	/// </summary>
	/// <returns>The current local game config data.</returns>
	public GameConfigData GetCurrentLocalGameConfigData () {
		// Refreshes currentGameConfigManager before reading. Its developmentMode decides whether
		// the toggles come from the file or are all forced off.
		currentGameConfigManager = GetGameConfigManager();
		string currentLocalConfigInfo = GetCurrentLocalConfigInfo();
		return ParseToLocalGameConfigData(currentGameConfigManager.developmentMode,currentLocalConfigInfo);
	}
	
	/// <summary>
	/// Gets the current remote game config from server.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void GetCurrentRemoteGameConfig (System.Action<string> callback) {
		// The response passes through ConvertRemoteInfoToLocal before the callback sees it. The
		// string handed over is therefore ready for GetConfigDataByInfo; passing it to
		// GetConfigDataByRemoteInfo would convert it a second time.
		ConnectionCenter.GetInstance().ServerAPIRequest("/index.php/api/config",3 , 5, delegate(string info) {
			string currentConvertedInfo = ConnectionCenter.GetInstance().ConvertRemoteInfoToLocal(info);
			if (callback != null) {
				callback(currentConvertedInfo);
			}
		});
	}
	/// <summary>
	/// Posts the current game config to the server.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void PostCurrentGameConfig (System.Action<string> callback) {
		// Uses the same two numeric arguments and the same conversion as the fetch above and
		// differs only in the endpoint. With a null callback the converted response is dropped.
		ConnectionCenter.GetInstance().ServerAPIRequest("/index.php/api/config_save0942345",3 ,5, delegate (string info) {
			string currentConvertedInfo = ConnectionCenter.GetInstance().ConvertRemoteInfoToLocal(info);
			if (callback != null) {
				callback(currentConvertedInfo);
			}
		});
	}
	
	
	/// <summary>
	/// Gets the current local config info.
	/// </summary>
	/// <returns>The current local config info.</returns>
	public string GetCurrentLocalConfigInfo () {
		currentGameConfigManager = GetGameConfigManager();
		// The path is relative to a Resources folder and has no extension. For a config name Foo
		// this asks for "GameConfig/Foo", which is the folder SaveCurrentLocalGameConfigDataTo
		// writes Foo.txt into.
		string currentInfo = SaveLoadManager.GetResourcesString("GameConfig/" + currentGameConfigManager.currentConfigName.ToString());
		return currentInfo;
	}

	
	/// <summary>
	/// Gets the config data by info.
	/// </summary>
	/// <returns>The config data by info.</returns>
	/// <param name="configInfo">Config info.</param>
	public GameConfigData GetConfigDataByInfo(string configInfo) {
		// Expects text that has already been converted. It runs the remote parser, which reads the
		// toggles from the JSON regardless of development mode.
		return ParseToRemoteGameConfigData(configInfo);		
	}
	
	/// <summary>
	/// Gets the config data by remote info.
	/// </summary>
	/// <returns>The config data by remote info.</returns>
	/// <param name="rowInfo">Row info.</param>
	public GameConfigData GetConfigDataByRemoteInfo(string rowInfo) {
		// Takes raw server text. A raw string passed here gives the same result as fetching with
		// GetCurrentRemoteGameConfig and then calling GetConfigDataByInfo on the callback's
		// string.
		string convertedInfo = ConnectionCenter.GetInstance().ConvertRemoteInfoToLocal(rowInfo);
		return GetConfigDataByInfo(convertedInfo);
	}	
	
	/// <summary>
	/// Each provider has one flag, set when that provider's object is first built on the config
	/// manager. The flags are shared across ad slots, so whichever slot builds a provider first
	/// decides the key and secret it gets. For example, if the interstitial slot builds Chartboost
	/// from interstitialKey, a later banner Chartboost reuses that object and bannerKey is never
	/// passed to it.
	/// </summary>
	private bool chartboostInited;
	private bool adMobInterstitialInited;
	/// <summary>
	/// InitBanner sets this flag but does not check it, so each AdMob banner init builds a new
	/// object.
	/// </summary>
	private bool adMobBannerInited;
	private bool tapjoyInited;
	private bool vungleInited;
	private bool tapForTapInited;
	private bool inmobiInited;
	private bool nativeXInited;
	
	/// <summary>
	/// Parses to local game config data.
	/// </summary>
	/// <returns>The to local game config data.</returns>
	/// <param name="isDeveloping">If set to <c>true</c> is developing.</param>
	/// <param name="data">Data.</param>
	private GameConfigData ParseToLocalGameConfigData (bool isDeveloping, string data) {
		// The order of steps matters. Keys are read first because the Init helpers build provider
		// objects from the config key fields. Toggles are set before the ad sections because each
		// section runs only when its toggle is on.
		GameConfigData config = new GameConfigData();
		// The whole text must deserialize to a string-keyed map. Looking up a missing key later
		// throws KeyNotFoundException, which the try blocks below turn into defaults.
		Dictionary<string, System.Object> json = (Dictionary<string, System.Object>) JsonReader.Deserialize<Dictionary<string, System.Object>>(data);
		//parse keys and secrets
		InitAdvInfos (ref config , json);			
		//next parse toggles of the advs
		//if developer mode is false , then close all advertisements
		if (isDeveloping) {
			try {
				// A toggle is on only when the value's text is exactly "1". A missing key, "0", or
				// a value whose text is "True" all leave it off.
				config.toggleInterstitial = (json["toggleInterstitial"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleInterstitial = false;
			}
			try {
				config.toggleBanner  = (json["toggleBanner"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleBanner = false;
			}
			try {
				config.toggleOfferWall = (json["toggleOfferWall"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleOfferWall = false;
			}
			try {
				config.toggleAppWall = (json["toggleAppWall"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleAppWall = false;
			}
			try {
				config.toggleVideo = (json["toggleVideo"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleVideo = false;
			}
			try {
				config.toggleNotify = (json["toggleNotify"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleNotify = false;
			}
			try {
				config.toggleRateMe = (json["toggleRateMe"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleRateMe = false;
			}
			try {
				config.toggleNotify = (json["toggleNotify"].ToString() == "1") ? true : false;
			} catch (Exception e) {
				config.toggleNotify = false;
			}

			try {
				config.canPay = (json["canPay"].ToString() == "1") ? true:false;
			} catch (Exception e ) {
				config.canPay = false;
			}
		
		} else {
			// Outside development mode every feature toggle is forced off and canPay is forced on.
			// All ad, notify and rate-me sections below are then skipped, and only store, device
			// and version are taken from the JSON.
			config.toggleInterstitial = false;
			config.toggleBanner = false;
			config.toggleOfferWall = false;
			config.toggleAppWall = false;
			config.toggleVideo = false;
			config.toggleNotify = false;
			config.toggleRateMe = false;
			config.canPay = true;
		}//end of toggles parsing
		
		StoreEnum storeType;
		// Store parsing does not depend on any toggle. A missing or unparsable value becomes
		// StoreEnum.None, and InitStore still runs, so storeType is always set.
		try {
			storeType = EnumUtil.ParseEnum<StoreEnum>(json["store"]);
		} catch (Exception e) {
			storeType = StoreEnum.None;
		}
		InitStore (ref config, storeType);
		
		DeviceEnum deviceType;
		try {
			deviceType = EnumUtil.ParseEnum<DeviceEnum> (json["device"]);
		} catch (Exception e) {
			deviceType = DeviceEnum.None;
		}
		InitDevice(ref config , deviceType);

		// advtype is reset to None before each section, so a failed parse in one section leaves
		// None there rather than the value from the section before. With None, the Init helper
		// records the type and attaches no provider.
		AdvertisementEnum advtype = AdvertisementEnum.None;
		//interstitial
		if (config.toggleInterstitial) {
			try {
				// The empty catch keeps advtype at None when the key is missing or the name does
				// not parse into AdvertisementEnum.
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json["interstitial"]);
			} catch (Exception e) {
			}		
			InitInterstitial (ref config , advtype);				
		}

		advtype = AdvertisementEnum.None;
		//banner
		if (config.toggleBanner) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json["banner"]);
			} catch (Exception e) {
			}
			InitBanner (ref config, advtype);
		}
		
		advtype = AdvertisementEnum.None;
		//offerwall
		if (config.toggleOfferWall) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json ["offerwall"]);
			} catch (Exception e) {
			}
			InitOfferwall (ref config, advtype);
		}
		
		advtype = AdvertisementEnum.None;
		//appWall
		if (config.toggleAppWall) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json ["appWall"]);
			} catch (Exception e) {
			}	
			InitAppWall (ref config, advtype);
		}

		advtype = AdvertisementEnum.None;
		//video
		if (config.toggleVideo) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json ["video"]);
			} catch (Exception e) {
			}	
			InitVideo (ref config, advtype);
		}
		
		NotifyEnum noftifyType = NotifyEnum.None;
		//notify
		if (config.toggleNotify) {
			try {
				noftifyType = EnumUtil.ParseEnum<NotifyEnum> (json ["notify"]);
			} catch (Exception e) {
			}	
			InitNotify (ref config, noftifyType);
		}
		
		RateMeEnum rateme = RateMeEnum.None;
		//init rate me
		if (config.toggleRateMe) {
			try {
				rateme = EnumUtil.ParseEnum<RateMeEnum> (json ["rate"]);
			} catch (Exception e) {
			}	
			InitRateMe(ref config, rateme);
		}



		// Version is required. It is the only field read without a guard, so JSON that lacks
		// "version" throws out of this method and no config is returned.
		config.version = json ["version"].ToString ();

		return config;
	}
	
	/// <summary>
	/// Parses to remote game config data.
	/// </summary>
	/// <returns>The to remote game config data.</returns>
	/// <param name="data">Data.</param>
	private GameConfigData ParseToRemoteGameConfigData (string data) {
		// Follows the same steps as the local parser, except that the toggles are always read from
		// the JSON, so remote text can switch features on whatever the development mode is.
		GameConfigData config = new GameConfigData();
		Dictionary<string, System.Object> json = (Dictionary<string, System.Object>) JsonReader.Deserialize<Dictionary<string, System.Object>>(data);
		//parse keys and secrets
		InitAdvInfos (ref config , json);			
		//next parse toggles of the advs
		try {
			config.toggleInterstitial = (json["toggleInterstitial"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleInterstitial = false;
		}
		try {
			config.toggleBanner  = (json["toggleBanner"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleBanner = false;
		}
		try {
			config.toggleOfferWall = (json["toggleOfferWall"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleOfferWall = false;
		}
		try {
			config.toggleAppWall = (json["toggleAppWall"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleAppWall = false;
		}
		try {
			config.toggleVideo = (json["toggleVideo"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleVideo = false;
		}
		try {
			config.toggleNotify = (json["toggleNotify"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleNotify = false;
		}
		try {
			config.toggleRateMe = (json["toggleRateMe"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleRateMe = false;
		}
		try {
			config.toggleNotify = (json["toggleNotify"].ToString() == "1") ? true : false;
		} catch (Exception e) {
			config.toggleNotify = false;
		}
		try {
			// With no "canPay" key, remote parsing leaves canPay false. The local parser outside
			// development mode sets it true instead.
			config.canPay = (json["canPay"].ToString() == "1") ? true:false;
		} catch (Exception e ) {
			config.canPay = false;
		}		
	
		StoreEnum storeType;
		try {
			storeType = EnumUtil.ParseEnum<StoreEnum>(json["store"]);
		} catch (Exception e) {
			storeType = StoreEnum.None;
		}
		// Any store that sets productConfigPath here overwrites the value left by earlier local or
		// remote parses, because the field belongs to the shared instance.
		InitStore (ref config, storeType);
		
		DeviceEnum deviceType;
		try {
			deviceType = EnumUtil.ParseEnum<DeviceEnum> (json["device"]);
		} catch (Exception e) {
			deviceType = DeviceEnum.None;
		}
		InitDevice(ref config , deviceType);
		
		AdvertisementEnum advtype = AdvertisementEnum.None;
		//interstitial
		if (config.toggleInterstitial) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json["interstitial"]);
			} catch (Exception e) {
			}		
			InitInterstitial (ref config , advtype);				
		}
		
		advtype = AdvertisementEnum.None;
		//banner
		if (config.toggleBanner) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json["banner"]);
			} catch (Exception e) {
			}
			InitBanner (ref config, advtype);
		}
		
		advtype = AdvertisementEnum.None;
		//offerwall
		if (config.toggleOfferWall) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json ["offerwall"]);
			} catch (Exception e) {
			}
			InitOfferwall (ref config, advtype);
		}
		
		advtype = AdvertisementEnum.None;
		//appWall
		if (config.toggleAppWall) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json ["appWall"]);
			} catch (Exception e) {
			}	
			InitAppWall (ref config, advtype);
		}
		
		advtype = AdvertisementEnum.None;
		//video
		if (config.toggleVideo) {
			try {
				advtype = EnumUtil.ParseEnum<AdvertisementEnum> (json ["video"]);
			} catch (Exception e) {
			}	
			InitVideo (ref config, advtype);
		}
		
		NotifyEnum noftifyType = NotifyEnum.None;
		//notify
		if (config.toggleNotify) {
			try {
				noftifyType = EnumUtil.ParseEnum<NotifyEnum> (json ["notify"]);
			} catch (Exception e) {
			}	
			InitNotify (ref config, noftifyType);
		}
		
		RateMeEnum rateme = RateMeEnum.None;
		//init rate me
		if (config.toggleRateMe) {
			try {
				rateme = EnumUtil.ParseEnum<RateMeEnum> (json ["rate"]);
			} catch (Exception e) {
			}	
			InitRateMe(ref config, rateme);
		}
		
		
		
		// As in the local parser, a missing "version" throws, so the server text must contain it.
		config.version = json ["version"].ToString ();
		
		return config;
	}

	/// <summary>
	/// Inits the device.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="deviceType">Device type.</param>
	private void InitDevice (ref GameConfigData config , DeviceEnum deviceType) {
		config.deviceEnum = deviceType;
	}


	/// <summary>
	/// Inits the adv infos.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="json">Json.</param>
	private void InitAdvInfos(ref GameConfigData config, Dictionary<string, System.Object> json) {

		try {
			// Each key and secret falls back to an empty string when its lookup throws, so the
			// Init helpers receive "" rather than a missing field.
			string interstitialKey = json["interstitialKey"].ToString();
			config.interstitialKey = interstitialKey;
		} catch (Exception e) {
			config.interstitialKey = String.Empty;
		}
		try {
			string interstitialSecret = json["interstitialSecret"].ToString();
			config.interstitialSecret = interstitialSecret;
		} catch (Exception e) {
			config.interstitialSecret = String.Empty;
		}
		
		try {
			string bannerKey = json["bannerKey"].ToString ();
			config.bannerKey = bannerKey;
		} catch (Exception e) {
			config.bannerKey = String.Empty;
		}
		try {
			string bannerSecret = json["bannerSecret"].ToString ();
			config.bannerSecret = bannerSecret;
		} catch (Exception e) {
			config.bannerSecret = String.Empty;
		}
		
		try {
			string offerWallKey = json["offerWallKey"].ToString ();
			config.offerWallKey = offerWallKey;
		} catch (Exception e) {
			config.offerWallKey = String.Empty;
		}
		try {
			string offerWallSecret = json["offerWallSecret"].ToString ();
			config.offerWallSecret = offerWallSecret;
		} catch (Exception e) {
			config.offerWallSecret = String.Empty;
		}
		
		try {
			string videoAndroidKey = json["videoAndroidKey"].ToString();
			config.videoAndroidKey = videoAndroidKey;
		} catch (Exception e) {
			config.videoAndroidKey = String.Empty;
		}
		try {
			string videoIOSKey = json["videoIOSKey"].ToString();
			config.videoIOSKey = videoIOSKey;
		} catch (Exception e) {
			config.videoIOSKey = String.Empty;
		}
		
		try {
			string appWallKey = json["appWallKey"].ToString ();
			config.appWallKey = appWallKey;
		} catch (Exception e) {
			config.appWallKey = String.Empty;
		}
		try {
			string appWallSecret = json["appWallSecret"].ToString ();
			config.appWallSecret = appWallSecret;
		} catch (Exception e) {
			config.appWallSecret = String.Empty;
		}

	}

	/// <summary>
	/// Inits the store.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="storeType">Store type.</param>
	private void InitStore (ref GameConfigData config, StoreEnum storeType) {
		// Records the type first, so it is saved even for stores that get no object. For None and
		// AppStore this method assigns no store object.
		config.storeType = storeType;
		switch (storeType) {
		case StoreEnum.None:
			break;
		case StoreEnum.AppStore:
			break;
		case StoreEnum.MacStore:
			config.store = new MacStore();
			break;
		case StoreEnum.UnibillStore:
			config.store = new UnibillStore();
			// Three store types share the Unibill product list name; each of the other stores that
			// gets a name has its own.
			productConfigPath = "UnibillProductConfig";
			break;
		case StoreEnum.GooglePlayStore:
			config.store = new GooglePlayStore();
			productConfigPath = "UnibillProductConfig";
			break;
		case StoreEnum.TestStore:
			config.store = new TestStore();
			productConfigPath = "UnibillProductConfig";
			break;
		case StoreEnum.KYStore:
			config.store = new KYStore();
			productConfigPath = "KYProductConfig";
			break;
		case StoreEnum.YYStore:
			config.store = new YYStore();
			productConfigPath = "YYProductConfig";
			break;
		case StoreEnum.UUStore:
			config.store = new UUStore();
			productConfigPath = "UUProductConfig";
			break;
		default:
			break;
		}
		Debug.Log ("current store is inited as " + storeType.ToString ());
	}
	/// <summary>
	/// Inits the interstitial.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="advType">Adv type.</param>
	private void InitInterstitial(ref GameConfigData config, AdvertisementEnum advType) {
		// Each case builds the provider on the config manager only while its flag is clear, then
		// points config.interstitial at that shared object. Vungle and unlisted values assign
		// nothing here.
		config.interstitialType = advType;
		switch (advType) {
		case AdvertisementEnum.None:
			break;		
		case AdvertisementEnum.Chartboost:
			if (!chartboostInited) {
				// Chartboost receives the interstitial key and secret only when this slot is the
				// first to build it in the run. Otherwise the existing object keeps whatever key
				// it was built with.
				GetGameConfigManager().chartboost = new AdvChartboost(config.interstitialKey,config.interstitialSecret);
				chartboostInited = true;
			}
			config.interstitial = GetGameConfigManager().chartboost;
			break;
		case AdvertisementEnum.AdMob:
			if (!adMobInterstitialInited) {
				// The AdMob object lives in admobIntertstitial and is guarded by
				// adMobInterstitialInited, and InitAppWall uses both as well. Whichever runs first
				// decides whether the object is built with interstitialKey and 0 or with
				// appWallKey and 2.
				GetGameConfigManager().admobIntertstitial = new AdvAdMob(config.interstitialKey,0);
				adMobInterstitialInited = true;
			}			
			
			config.interstitial = GetGameConfigManager().admobIntertstitial;
			break;		
		case AdvertisementEnum.TapJoy:
			if (!tapjoyInited) {
				GetGameConfigManager().tapjoy = new AdvTapJoy(config.interstitialKey,config.interstitialSecret);
				tapjoyInited = true;
			}	
			config.interstitial = GetGameConfigManager().tapjoy;
			break;	
		case AdvertisementEnum.Vungle:
			if (!vungleInited) {
				//vungle has no interstitial
			}
			break;
		case AdvertisementEnum.TapForTap:
			if (!tapForTapInited) {
				GetGameConfigManager().tapForTap = new AdvTapForTap(config.interstitialKey);
				tapForTapInited = true;
			}
			config.interstitial = GetGameConfigManager().tapForTap;
			break;
		case AdvertisementEnum.Inmobi:
			if (!inmobiInited) 	{
				Debug.Log("====> inmobi interstitial inited");
				GetGameConfigManager().inmobi = new AdvInMobi(config.interstitialKey);
				inmobiInited = true;
			}			
			config.interstitial = GetGameConfigManager().inmobi ;
			break;
		case AdvertisementEnum.NativeX:
			if (!nativeXInited) 	{
				Debug.Log("====> nativex interstitial inited");
				GetGameConfigManager().nativeX = new AdvNativeX(config.interstitialKey , config.interstitialSecret);
				nativeXInited = true;
			}
			config.interstitial = GetGameConfigManager().nativeX ;
			break;
		default:
			break;
		}
		Debug.Log ("Interstitial advertisement is inited as " + advType.ToString ());
	}
	
	/// <summary>
	/// Inits the banner.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="advType">Adv type.</param>
	private void InitBanner (ref GameConfigData config, AdvertisementEnum advType) {
		// The banner slot follows the same build-once rule with one exception: AdMob gets a fresh
		// AdvAdMob with bannerKey and 1 on every call, which replaces admobBanner. NativeX has no
		// case here, so it reaches default and no banner is attached.
		config.bannerType = advType;
		switch (advType) {
		case AdvertisementEnum.None:
			break;		
		case AdvertisementEnum.Chartboost:
			if (!chartboostInited) {
				GetGameConfigManager().chartboost = new AdvChartboost(config.bannerKey,config.bannerSecret);
				chartboostInited = true;
			}
			config.banner = GetGameConfigManager().chartboost;
			break;
		case AdvertisementEnum.AdMob:
			GetGameConfigManager().admobBanner = new AdvAdMob(config.bannerKey,1);
			adMobBannerInited = true;
			config.banner = GetGameConfigManager().admobBanner;
			break;		
		case AdvertisementEnum.TapJoy:
			if (!tapjoyInited) {
				GetGameConfigManager().tapjoy = new AdvTapJoy(config.bannerKey,config.bannerSecret);
				tapjoyInited = true;
			}
			config.banner = GetGameConfigManager().tapjoy;
			break;	
		case AdvertisementEnum.Vungle:
			if (!vungleInited) {
				//vungle has no banner
			}
			break;
		case AdvertisementEnum.TapForTap:
			if (!tapForTapInited) {
				GetGameConfigManager().tapForTap = new AdvTapForTap(config.bannerKey);
				tapForTapInited = true;
			}
			config.banner = GetGameConfigManager().tapForTap;
			break;
		case AdvertisementEnum.Inmobi:
			if (!inmobiInited) 	{
				Debug.Log("====> inmobi banner inited");
				GetGameConfigManager().inmobi = new AdvInMobi(config.bannerKey);
				inmobiInited = true;
			}			
			// InMobi shares one object and flag across the interstitial, banner and app wall
			// slots, so only the first of these to run passes its key.
			config.banner = GetGameConfigManager().inmobi ;
			break;
		default:
			break;
		}
		Debug.Log ("banner advertisement is inited as " + advType.ToString ());
	}	
	
	/// <summary>
	/// Inits the app wall.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="advType">Adv type.</param>
	private void InitAppWall(ref GameConfigData config, AdvertisementEnum advType) {
		// The app wall slot builds providers from appWallKey and appWallSecret under the same
		// shared flags as the other slots. Since the parsers run interstitial, banner and
		// offerwall before it, a provider chosen earlier in the same parse is reused here.
		config.appWallType = advType;
		switch (advType) {
		case AdvertisementEnum.None:
			break;		
		case AdvertisementEnum.Chartboost:
			if (!chartboostInited) {
				GetGameConfigManager().chartboost = new AdvChartboost(config.appWallKey,config.appWallSecret);
				chartboostInited = true;
			}
			config.appWall = GetGameConfigManager().chartboost;
			break;
		case AdvertisementEnum.AdMob:
			if (!adMobInterstitialInited) {
				// Fills the interstitial AdMob field and flag, not a separate app wall field, so
				// the interstitial and app wall slots hold the same AdMob object.
				GetGameConfigManager().admobIntertstitial = new AdvAdMob(config.appWallKey,2);
				adMobInterstitialInited = true;
			}			
			config.appWall = GetGameConfigManager().admobIntertstitial;
			break;		
		case AdvertisementEnum.TapJoy:
			if (!tapjoyInited) {
				GetGameConfigManager().tapjoy = new AdvTapJoy(config.appWallKey,config.appWallSecret);
				tapjoyInited = true;
			}
			config.appWall = GetGameConfigManager().tapjoy;
			break;	
		case AdvertisementEnum.Vungle:
			if (!vungleInited) {
				//vungle has no appWall
			}
			break;
		case AdvertisementEnum.TapForTap:
			if (!tapForTapInited) {
				Debug .Log("====> init 2");
				GetGameConfigManager().tapForTap = new AdvTapForTap(config.appWallKey);
				tapForTapInited = true;
			}
			config.appWall = GetGameConfigManager().tapForTap;
			break;
		case AdvertisementEnum.Inmobi:
			if (!inmobiInited) 	{
				Debug.Log("====> inmobi appwall inited");
				GetGameConfigManager().inmobi = new AdvInMobi(config.appWallKey);
				inmobiInited = true;
			}			
			config.appWall = GetGameConfigManager().inmobi ;
			break;
		case AdvertisementEnum.NativeX:
			if (!nativeXInited) {
				Debug.Log("====> nativex appwall inited");
				GetGameConfigManager().nativeX = new AdvNativeX(config.appWallKey , config.appWallSecret);
				nativeXInited = true;
			}
			config.appWall = GetGameConfigManager().nativeX;
			break;
		default:
			break;
		}
		Debug.Log ("App Wall advertisement is inited as " + advType.ToString ());
	}	
	
	/// <summary>
	/// Inits the video.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="advType">Adv type.</param>
	private void InitVideo(ref GameConfigData config, AdvertisementEnum advType) {
		// Only TapJoy, Vungle and NativeX attach a video provider; the other values leave
		// config.video unassigned.
		config.videoType = advType;
		switch (advType) {
		case AdvertisementEnum.None:
			break;		
		case AdvertisementEnum.Chartboost:
			//chartboost has no vidoe info
			break;
		case AdvertisementEnum.AdMob:
			//admob has no video info
			break;		
		case AdvertisementEnum.TapJoy:
			if (!tapjoyInited) {
				// TapJoy and Vungle receive videoAndroidKey first and videoIOSKey second. If
				// TapJoy was already built by an earlier slot, neither video key reaches it and
				// the existing object is reused.
				GetGameConfigManager().tapjoy = new AdvTapJoy(config.videoAndroidKey,config.videoIOSKey);
				tapjoyInited = true;
			}
			config.video = GetGameConfigManager().tapjoy;
			break;	
		case AdvertisementEnum.Vungle:
			if (!vungleInited) {
				GetGameConfigManager().vungle = new AdvVungle(config.videoAndroidKey,config.videoIOSKey);
				vungleInited = true;
			}
			config.video = GetGameConfigManager().vungle;
			break;
		case AdvertisementEnum.TapForTap:
			//tapfortap has no vidoe
			break;
		case AdvertisementEnum.Inmobi:
			//inmobi has no vidoe info
			break;
		case AdvertisementEnum.NativeX:
			if (!nativeXInited) 	{
				Debug.Log("====> nativex video inited");
				// NativeX receives the keys in the order videoIOSKey, videoAndroidKey. This
				// applies only when video is the first slot to build NativeX.
				GetGameConfigManager().nativeX = new AdvNativeX(config.videoIOSKey , config.videoAndroidKey);
				nativeXInited = true;
			}
			config.video = GetGameConfigManager().nativeX ;
			break;
		default:
			break;
		}
		Debug.Log ("Video advertisement is inited as " + advType.ToString ());
	}
	
	/// <summary>
	/// Inits the offerwall.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="advType">Adv type.</param>
	private void InitOfferwall(ref GameConfigData config, AdvertisementEnum advType) {
		// Only TapJoy and NativeX attach an offer wall. Vungle and TapForTap have no case here and
		// reach default, which assigns nothing.
		config.offerWallType = advType;
		switch (advType) {
		case AdvertisementEnum.None:
			break;		
		case AdvertisementEnum.Chartboost:
			//chartboost has no offerwall info
			break;
		case AdvertisementEnum.AdMob:
			//admob has no offerwall info
			break;		
		case AdvertisementEnum.TapJoy:
			if (!tapjoyInited) {
				GetGameConfigManager().tapjoy = new AdvTapJoy(config.offerWallKey,config.offerWallSecret);
				tapjoyInited = true;
			}
			config.offerWall = GetGameConfigManager().tapjoy;
			break;	
		case AdvertisementEnum.Inmobi:
			//inmobi has no offerwall info
			break;
		case AdvertisementEnum.NativeX:
			if (!nativeXInited) 	{
				Debug.Log("====> nativex offerwall inited");
				GetGameConfigManager().nativeX = new AdvNativeX(config.offerWallKey , config.offerWallSecret);
				nativeXInited = true;
			}
			config.offerWall = GetGameConfigManager().nativeX ;
			break;
		default:
			break;
		}
		Debug.Log ("offerwall advertisement is inited as " + advType.ToString ());
	}
	
	/// <summary>
	/// Inits the rate me.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="rateType">Rate type.</param>
	private void InitRateMe(ref GameConfigData config, RateMeEnum rateType) {
		// Only GooglePlay and Universal create a rate-me object; AppStore only records the type.
		config.rateMeType = rateType;
		switch (rateType) {
		case RateMeEnum.None:
			break;
		case RateMeEnum.AppStore:
			break;
		case RateMeEnum.GooglePlay:
			config.rateMe = new RateMeGooglePlay();
			break;
		case RateMeEnum.Universal:
			config.rateMe = new RateMeUniversal();
			break;
		default:
			break;
		}
		Debug.Log ("rate me is inited as " + rateType.ToString ());
	}
	
	/// <summary>
	/// Inits the notify.
	/// </summary>
	/// <param name="config">Config.</param>
	/// <param name="notifyType">Notify type.</param>
	private void InitNotify(ref GameConfigData config , NotifyEnum notifyType) {
		// Only the iOS and Android values create a notify object; None records the type and
		// assigns nothing.
		config.notifyType = notifyType;
		switch (notifyType) {
		case NotifyEnum.None:
			break;
		case NotifyEnum.IOSNotify:
			config.notify = new IOSNotify();
			break;
		case NotifyEnum.AndroisNotify:
			config.notify = new AndroidNotify();
			break;
		default:
			break;
		}
		Debug.Log ("notify is inited as " + notifyType.ToString ());
	}
	
	//Save Data
	
	/// <summary>
	/// Saves the current local game config data to.
	/// </summary>
	/// <param name="config">Config.</param>
	public void SaveCurrentLocalGameConfigDataTo (GameConfigEnum config) {
		
		// For a GameConfigEnum value named Foo this writes Application.dataPath +
		// "/Resources/GameConfig/Foo.txt". GetCurrentLocalConfigInfo loads that file as the
		// resource "GameConfig/Foo" when the manager's currentConfigName has the same text.
		string configPath = gameConfigPath + config.ToString () + ".txt";
		// Serializes the manager's current configData rather than a freshly parsed file, so the
		// saved content is whatever config was last assigned there.
		GameConfigJsonData currentConfigData = GetCurrentLocalGameConfigJsonData();
		string data = JsonWriter.Serialize(currentConfigData);
		Debug.Log(data);
		SaveLoadManager.SaveResourcesString(data , configPath);
	}
	
	/// <summary>
	/// Gets the current local game config json data.
	/// </summary>
	/// <returns>The current local game config json data.</returns>
	public GameConfigJsonData GetCurrentLocalGameConfigJsonData () {
		// Flattens GameConfigData into the shape the parsers read. Enum fields keep their types,
		// and booleans become "1" or "0" to match the parsers' == "1" test, so a saved file parses
		// back to the same toggles. Provider objects are not copied; the next parse rebuilds them
		// from the enum choices.
		GameConfigJsonData gameConfigJsonData = new GameConfigJsonData();
		GameConfigData currentGameConfigData = GetGameConfigManager().configData;
		gameConfigJsonData.device = currentGameConfigData.deviceEnum;
		gameConfigJsonData.store = currentGameConfigData.storeType;
		gameConfigJsonData.interstitial = currentGameConfigData.interstitialType;
		gameConfigJsonData.banner = currentGameConfigData.bannerType;
		gameConfigJsonData.appWall = currentGameConfigData.appWallType;
		gameConfigJsonData.video = currentGameConfigData.videoType;
		gameConfigJsonData.offerwall = currentGameConfigData.offerWallType;
		gameConfigJsonData.rate = currentGameConfigData.rateMeType;
		gameConfigJsonData.notify = currentGameConfigData.notifyType;
		gameConfigJsonData.version = currentGameConfigData.version;
		gameConfigJsonData.interstitialKey = currentGameConfigData.interstitialKey;
		gameConfigJsonData.interstitialSecret = currentGameConfigData.interstitialSecret;
		gameConfigJsonData.appWallKey = currentGameConfigData.appWallKey;
		gameConfigJsonData.appWallSecret = currentGameConfigData.appWallSecret;
		gameConfigJsonData.videoAndroidKey = currentGameConfigData.videoAndroidKey;
		gameConfigJsonData.videoIOSKey = currentGameConfigData.videoIOSKey;
		gameConfigJsonData.bannerKey = currentGameConfigData.bannerKey;
		gameConfigJsonData.bannerSecret = currentGameConfigData.bannerSecret;
		gameConfigJsonData.offerWallKey = currentGameConfigData.offerWallKey;
		gameConfigJsonData.offerWallSecret = currentGameConfigData.offerWallSecret;
		// canPay follows the same "1"/"0" rule as the toggles. A false canPay still reads back as
		// true through the local parser when development mode is off.
		gameConfigJsonData.canPay = currentGameConfigData.canPay == true?"1":"0";
		gameConfigJsonData.toggleInterstitial = currentGameConfigData.toggleInterstitial == true? "1" : "0";
		gameConfigJsonData.toggleBanner = currentGameConfigData.toggleBanner == true? "1" : "0";
		gameConfigJsonData.toggleOfferWall = currentGameConfigData.toggleOfferWall == true? "1" : "0";
		gameConfigJsonData.toggleRateMe = currentGameConfigData.toggleRateMe == true? "1" : "0";
		gameConfigJsonData.toggleNotify = currentGameConfigData.toggleNotify == true? "1" : "0";
		gameConfigJsonData.toggleVideo = currentGameConfigData.toggleVideo == true? "1" : "0";
		gameConfigJsonData.toggleAppWall = currentGameConfigData.toggleAppWall == true? "1" : "0";		
		return gameConfigJsonData;
	}
		
	#endregion
	

	
	#region Player Data
	
	/// <summary>
	/// Returns null until InitPlayerData has run at least once.
	/// </summary>
	public PlayerData GetPlayerData() {
		if (currentPlayerData == null) {
		}
		return currentPlayerData;
	}
	
	
	/// <summary>
	/// Returns the fixed text "1" and does not read playerDataPath.
	/// </summary>
	public string GetLocalPlayerInfo () {
		return "1";	
	}	
	
	public void GetRemotePlayerInfo (System.Action<string> callback) {
		// The response is passed to the callback, and only when it is non-null.
		ConnectionCenter.GetInstance().ServerAPIRequest("/index.php/api/login",3 , 5 , delegate(string info) {
			if (callback != null) {
				callback(info);	
			}			
		});			
	}
	
	/// <summary>
	/// The template is the resource Config/PlayerData. The PlayerData created on the first line is
	/// replaced by the parsed one, so the template fully decides the result.
	/// </summary>
	public PlayerData CreatePlayerDataFromTemplate () {
		PlayerData data = new PlayerData();
		string templateInfo = SaveLoadManager.GetResourcesString("Config/PlayerData");
		Debug.Log(templateInfo);
		data = ParseToPlayerData(templateInfo);
		return data;
	}
	
	private PlayerData ParseToPlayerData (string data) {
		PlayerData playerData = new PlayerData();
		Debug.Log(data);
		// playTimesCount is required and must be integer text. A missing key throws
		// KeyNotFoundException and other text throws FormatException, and this method catches
		// neither.
		Dictionary<string, System.Object> json = JsonReader.Deserialize<Dictionary<string, System.Object>>(data);
		playerData.playTimesCount = Int32.Parse(json["playTimesCount"].ToString());
		// The "levelsPassed" key must exist, or the lookup throws. levelsPassed on the result is
		// filled only when that value deserializes as a non-empty object array; when it is empty
		// or of another type, the field is left unset.
		object [] levelsPassedData = json["levelsPassed"] as object[];
		if (levelsPassedData != null && levelsPassedData.Length > 0) {
			List<LevelPassedData> monsterLevelsPassedList = new List<LevelPassedData>();
			foreach(object levelPassedDataItem in levelsPassedData) {
				// Each entry must be a map with integer id, star and score. For example,
				// {"id":3,"star":2,"score":1500} gives a LevelPassedData with id 3, star 2 and
				// score 1500.
				Dictionary<string , System.Object> pairLevelPassedEnum = levelPassedDataItem as Dictionary<string , System.Object>;
				
				LevelPassedData levelPassedData = new LevelPassedData();
				levelPassedData.id = Int32.Parse(pairLevelPassedEnum["id"].ToString());
				levelPassedData.star = Int32.Parse(pairLevelPassedEnum["star"].ToString());
				levelPassedData.score = Int32.Parse(pairLevelPassedEnum["score"].ToString());
				// List.Contains uses LevelPassedData's equality, so whether two entries with the
				// same values collapse into one depends on how that type defines Equals.
				if (!monsterLevelsPassedList.Contains(levelPassedData)) {
					monsterLevelsPassedList.Add(levelPassedData);
				}
			}
			playerData.levelsPassed = monsterLevelsPassedList;
		}
		
		return playerData;
	}

	

	public void SavePlayerData (PlayerData data) {

	}
	#endregion	

	
	
}
