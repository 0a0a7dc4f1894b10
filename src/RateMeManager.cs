using System;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game in the store the game config names, until they have rated
/// it or declined.
/// </summary>
public class RateMeManager
{
	private static RateMeManager _instance;

	public static RateMeManager GetInstance()
	{
		if(_instance == null)
		{
			_instance = new RateMeManager();
		}
		return _instance;
	}

	public bool IsAbleToRate()
	{
		return GameConfigManager.Instance.configData.rateMeType != RateMeEnum.None && PlayerPrefs.GetInt("RateMeDone", 0) == 0;
	}

	public void RateMe(Action<RateMeResultEnum> callback)
	{
		RateMeResultEnum result = (RateMeResultEnum)Enum.Parse(typeof(RateMeResultEnum), RatePrompt.Ask(GameConfigManager.Instance.configData.rateMeType.ToString()));
		if(result != RateMeResultEnum.REMIND)
		{
			PlayerPrefs.SetInt("RateMeDone", 1);
		}
		if(callback != null)
		{
			callback(result);
		}
	}
}
