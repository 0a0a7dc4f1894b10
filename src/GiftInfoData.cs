using System;

/// <summary>
/// One day of the seven-day gift calendar. Kept here until DailyLandingPanel.cs, which declares
/// it too, is in the build.
/// </summary>
[Serializable]
public class GiftInfoData{
	public int day;
	public int login;
	public int status;
	public GiftData giftData= new GiftData();

	public GiftInfoData(){
	}
}
