/// <summary>
/// A parsed game config: feature toggles, the ad keys, and the store, ad, rate and notification
/// providers it names.
/// </summary>
public class GameConfigData
{
	/// <summary>
	/// GameConfigManager reads these through properties that give false while no config is loaded.
	/// </summary>
	public bool toggleInterstitial;
	public bool toggleBanner;
	public bool toggleOfferWall;
	public bool toggleAppWall;
	public bool toggleVideo;
	public bool toggleNotify;
	public bool toggleRateMe;
	public bool canPay;

	/// <summary>
	/// GameManager copies the local config's version into localVersion at start; GetRemoteVersion
	/// reads the server config's.
	/// </summary>
	public string version;
	public string interstitialKey;
	public string interstitialSecret;
	public string bannerKey;
	public string bannerSecret;
	public string offerWallKey;
	public string offerWallSecret;
	public string videoAndroidKey;
	public string videoIOSKey;
	public string appWallKey;
	public string appWallSecret;

	/// <summary>
	/// Each provider enum sits beside a field for the matching instance, such as storeType with
	/// store.
	/// </summary>
	public StoreEnum storeType;
	public StoreBase store;
	public DeviceEnum deviceEnum;

	public AdvertisementEnum interstitialType;
	public AdvertisementEnum bannerType;
	public AdvertisementEnum appWallType;
	public AdvertisementEnum videoType;
	public AdvertisementEnum offerWallType;
	public AdvBase interstitial;
	public AdvBase banner;
	public AdvBase appWall;
	public AdvBase video;
	public AdvBase offerWall;

	public RateMeEnum rateMeType;
	public RateMeBase rateMe;
	public NotifyEnum notifyType;
	public NotifyBase notify;
}
