using System;

/// <summary>
/// A gift: which item and how many. Kept here until DailyLandingPanel.cs, which declares it too,
/// is in the build.
/// </summary>
[Serializable]
public class GiftData{

	public int giftID;
	public int giftCount;

	public GiftData(){
	}
}
