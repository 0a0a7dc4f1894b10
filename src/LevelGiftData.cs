using System.Collections.Generic;

/// <summary>
/// The level gift packages: giftDic by level number ("7"), and the levels whose package was
/// already claimed.
/// </summary>
public class LevelGiftData
{
	public Dictionary<string, object> giftDic = new Dictionary<string, object>();
	public List<string> levelpackageIds = new List<string>();
}
