using System;

/// <summary>
/// Shows the ads the game config names: interstitials, banners, the app wall, videos and the
/// offer wall, each on the network of its config slot.
/// </summary>
public class AdvertisementManager
{
	private static AdvertisementManager _instance;

	public static AdvertisementManager GetInstance()
	{
		if(_instance == null)
		{
			_instance = new AdvertisementManager();
		}
		return _instance;
	}

	/// <summary>
	/// Raised when a video ends: the seconds watched and the video's length.
	/// </summary>
	public event Action<double, double> OnVideoAdViewed;

	private GameConfigData Config
	{
		get { return GameConfigManager.Instance.configData; }
	}

	public void LoadInterstitialAd(bool show)
	{
		AdNetworks.Load(Config.interstitialType.ToString(), "interstitial");
		if(show)
		{
			ShowInterstitialAd();
		}
	}

	public void ShowInterstitialAd()
	{
		AdNetworks.Show(Config.interstitialType.ToString(), "interstitial");
	}

	public void CreateBanner()
	{
		AdNetworks.Load(Config.bannerType.ToString(), "banner");
	}

	public void ShowBanner()
	{
		AdNetworks.Show(Config.bannerType.ToString(), "banner");
	}

	public void DestroyBanner()
	{
	}

	public bool IsAppWallAvailable()
	{
		return AdNetworks.IsReady(Config.appWallType.ToString(), "appwall");
	}

	public void LoadAppWall()
	{
		AdNetworks.Load(Config.appWallType.ToString(), "appwall");
	}

	public void ShowAppWall()
	{
		if(IsAppWallAvailable())
		{
			AdNetworks.Show(Config.appWallType.ToString(), "appwall");
		}
	}

	public bool IsVideoavailable()
	{
		return AdNetworks.IsReady(Config.videoType.ToString(), "video");
	}

	public void LoadVideo()
	{
		AdNetworks.Load(Config.videoType.ToString(), "video");
	}

	public void ShowVideo()
	{
		if(!IsVideoavailable())
		{return;}
		AdNetworks.Show(Config.videoType.ToString(), "video", delegate(double watched, double length) {
			if(OnVideoAdViewed != null)
			{
				OnVideoAdViewed(watched, length);
			}
		});
	}

	public void LoadOfferWall()
	{
		AdNetworks.Load(Config.offerWallType.ToString(), "offerwall");
	}

	public void ShowOfferWall()
	{
		AdNetworks.Show(Config.offerWallType.ToString(), "offerwall");
	}
}
