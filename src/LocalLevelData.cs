using System.Collections.Generic;

/// <summary>
/// One level as Config/Level_Config describes it. isTurnEnd marks the last level of a turn.
/// Virtual levels carry only an id, so every other field may be left at its default.
/// </summary>
public class LocalLevelData
{
	public string id;
	public string nextId;
	public string preId;
	public string levelName;
	public LevelEnum levelType;
	public CountEnum countType;
	public EnemyEnum enemyType;
	public float enemyBlood;
	public float hamsterBlood;
	public float pathPercent;
	public int tileElementCount;
	public bool refreshTiles;
	public List<ItemCollectModel> dropItemList;
	public List<int> pushItems;
	public Dictionary<ConditionEnum, string> levelTarget;
	public List<StarStageModel> starStage;
	public List<ItemTypeEnum> princessElements;
	public List<ItemTypeEnum> witchElements;
	public bool isTurnEnd;
	/// <summary>
	/// The level's board, one string a row from the top, one character a cell (the legend is in
	/// the README).
	/// </summary>
	public List<string> board;
	/// <summary>
	/// The blockers over the board's cells, one string a row, one character a cell (legend in the
	/// README).
	/// </summary>
	public List<string> blockers;
	/// <summary>
	/// The odds of the special tile kinds among each colour's new tiles (the level's
	/// ConditionConfig); a level lists those its layout places, so that their prefabs are loaded.
	/// </summary>
	public List<SpawnColorProbablityObject> tileColorProbablityList;
}
