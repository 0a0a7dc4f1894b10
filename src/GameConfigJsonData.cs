/// <summary>
/// A game config as its file holds it: the field names are the JSON keys, and the toggles are
/// the strings "1" and "0".
/// </summary>
public class GameConfigJsonData
{
	public DeviceEnum device;
	public StoreEnum store;
	public AdvertisementEnum interstitial;
	public AdvertisementEnum banner;
	public AdvertisementEnum appWall;
	public AdvertisementEnum video;
	public AdvertisementEnum offerwall;
	public RateMeEnum rate;
	public NotifyEnum notify;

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

	public string canPay;
	public string toggleInterstitial;
	public string toggleBanner;
	public string toggleOfferWall;
	public string toggleAppWall;
	public string toggleVideo;
	public string toggleNotify;
	public string toggleRateMe;
}
