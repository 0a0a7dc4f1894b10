using System.Collections.Generic;

/// <summary>
/// The signed-in player's progress: the current, last passed and newest level ids, which of the
/// five areas are open (1) or closed (0), the shared level definitions and the player's own state
/// of each level.
/// </summary>
public class LevelData
{
	public string curPlayID = string.Empty;
	public string oldPassedID = string.Empty;
	public string newID = string.Empty;

	public int areaOne;
	public int areaTwo;
	public int areaThree;
	public int areaFour;
	public int areaFive;

	public List<LevelInfoData> levelInfoDataList = new List<LevelInfoData>();
	public List<PlayerLevelData> playerLevelDataList = new List<PlayerLevelData>();
}
