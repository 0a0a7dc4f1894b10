using System.Collections.Generic;

/// <summary>
/// The level gifts the server offers: giftDic maps a level number ("7") to its gifts, and
/// levelpackageIds lists the level numbers whose gift was already claimed.
/// </summary>
public class LevelGiftData
{
	public Dictionary<string, object> giftDic = new Dictionary<string, object>();
	public List<string> levelpackageIds = new List<string>();
}
