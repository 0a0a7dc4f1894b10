/*
 * Records player actions for the game's statistics by writing each one as a labelled line to
 * Unity's debug log. One shared instance is created on first use of Instance.
 */
using UnityEngine;

/// <summary>
/// Analytics: what the player did, for the game's statistics. The records are logged.
/// </summary>
public class StatisticsManager
{
	private static StatisticsManager _instance;

	public static StatisticsManager Instance
	{
		get
		{
			if(_instance == null){
				_instance = new StatisticsManager();
			}
			return _instance;
		}
	}

	public void LogLevelPlay(string levelId)
	{
		Debug.Log("Statistics: level play " + levelId);
	}

	public void LogPurchaseCoins(float price)
	{
		// The float becomes text through concatenation, so its format follows the current culture.
		Debug.Log("Statistics: coins purchased for " + price);
	}

	public void LogCoinsProductId(string id, float price)
	{
		Debug.Log("Statistics: coin product " + id + " for " + price);
	}

	public void LogBoosterPurchasedByCoins(string itemType)
	{
		Debug.Log("Statistics: booster bought with coins " + itemType);
	}

	public void LogBoosterPurchasedByMoney(string name, float price)
	{
		Debug.Log("Statistics: booster bought with money " + name + " for " + price);
	}
}
