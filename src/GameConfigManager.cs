using UnityEngine;

/// <summary>
/// Holds which game config file the build reads (currentConfigName), whether its ad toggles are
/// honoured (developmentMode), the config read from it, and the ad networks built for it.
/// </summary>
public class GameConfigManager : MonoBehaviour
{
	public static GameConfigManager Instance { get; private set; }

	public bool developmentMode;
	public GameConfigEnum currentConfigName;
	public GameConfigData configData;

	public AdvChartboost chartboost;
	public AdvAdMob admobIntertstitial;
	public AdvAdMob admobBanner;
	public AdvTapJoy tapjoy;
	public AdvTapForTap tapForTap;
	public AdvInMobi inmobi;
	public AdvNativeX nativeX;
	public AdvVungle vungle;

	/// <summary>
	/// The config the game server gave at start, when the game talks to its server.
	/// </summary>
	public GameConfigData remoteConfigData;

	/// <summary>
	/// The version of the config file shipped with the game.
	/// </summary>
	public string localVersion;

	public bool toggleInterstitial { get { return configData != null && configData.toggleInterstitial; } }
	public bool toggleAppWall { get { return configData != null && configData.toggleAppWall; } }
	public bool toggleVideo { get { return configData != null && configData.toggleVideo; } }
	public bool toggleOfferwall { get { return configData != null && configData.toggleOfferWall; } }
	public bool toggleRateMe { get { return configData != null && configData.toggleRateMe; } }
	public bool canPay { get { return configData != null && configData.canPay; } }

	void Awake()
	{
		Instance = this;
	}

	public string GetLocalVersion()
	{
		return localVersion;
	}

	/// <summary>
	/// The server config's version; empty when the game has none.
	/// </summary>
	public string GetRemoteVersion()
	{
		return remoteConfigData == null ? string.Empty : remoteConfigData.version;
	}
}
