using System.Collections.Generic;

/// <summary>
/// A level's definition as the game uses and saves it. levelTarget values are a number for Moves
/// and Timed, and "itemType/count;itemType/count" for Collect and Special.
/// </summary>
public class LevelInfoData
{
	public string id = string.Empty;
	public string nextId = string.Empty;
	public string preId = string.Empty;
	public string levelName = string.Empty;
	public LevelEnum levelType;
	public CountEnum countType;
	public EnemyEnum enemyType;
	public float enemyBlood;
	public float hamsterBlood;
	public float pathPercent;
	public int tileElementCount;
	public bool refreshTiles;
	public List<ItemCollectModel> dropItemList = new List<ItemCollectModel>();
	public List<int> pushItems = new List<int>();
	public Dictionary<ConditionEnum, string> levelTarget = new Dictionary<ConditionEnum, string>();
	public List<StarStageModel> starStage = new List<StarStageModel>();
	public List<ItemTypeEnum> princessElements = new List<ItemTypeEnum>();
	public List<ItemTypeEnum> witchElements = new List<ItemTypeEnum>();
	public int turn;

	/// <summary>
	/// Takes every field but the id from the config entry; fields the entry leaves out keep their
	/// empty values. _turn is the number of turns ended before this level.
	/// </summary>
	public void Copy(LocalLevelData _data, int _turn)
	{
		turn = _turn;
		nextId = _data.nextId ?? string.Empty;
		preId = _data.preId ?? string.Empty;
		levelName = _data.levelName ?? string.Empty;
		levelType = _data.levelType;
		countType = _data.countType;
		enemyType = _data.enemyType;
		enemyBlood = _data.enemyBlood;
		hamsterBlood = _data.hamsterBlood;
		pathPercent = _data.pathPercent;
		tileElementCount = _data.tileElementCount;
		refreshTiles = _data.refreshTiles;
		if(_data.dropItemList != null){ dropItemList = _data.dropItemList; }
		if(_data.pushItems != null){ pushItems = _data.pushItems; }
		if(_data.levelTarget != null){ levelTarget = _data.levelTarget; }
		if(_data.starStage != null){ starStage = _data.starStage; }
		if(_data.princessElements != null){ princessElements = _data.princessElements; }
		if(_data.witchElements != null){ witchElements = _data.witchElements; }
	}

	public bool IsNewTurn(LocalLevelData _data)
	{
		return _data.isTurnEnd;
	}

	/// <summary>
	/// The number a target holds (the moves or seconds allowed), or 0 without that target.
	/// </summary>
	public int GetValueByConditionEnum(ConditionEnum condition)
	{
		string value;
		return levelTarget.TryGetValue(condition, out value) ? int.Parse(value) : 0;
	}
}
