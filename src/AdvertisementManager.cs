using System;

/// <summary>
/// The ad networks the game config chose: interstitials, banners, the offer wall and rewarded
/// videos. None is ready in this build.
/// </summary>
public class AdvertisementManager
{
	private static AdvertisementManager _instance;

	public static AdvertisementManager GetInstance()
	{
		if(_instance == null){
			_instance = new AdvertisementManager();
		}
		return _instance;
	}

	public event Action<double, double> OnVideoAdViewed;

	public bool IsVideoavailable() { return false; }
	public void LoadVideo() {}
	public void ShowVideo() {}
	public void LoadOfferWall() {}
	public void ShowOfferWall() {}
	public void LoadInterstitialAd(bool show) {}
	public void CreateBanner() {}
	public void DestroyBanner() {}
}
