using System.Collections.Generic;

/// <summary>
/// The config files read from Resources/Config. The lists start empty and the damage and score
/// tables start at their defaults, so a missing file leaves usable values.
/// </summary>
public class ConfigProxy
{
	public List<LocalLevelData> localLevelList = new List<LocalLevelData>();
	public List<AreaData> areaData = new List<AreaData>();
	public TimeData WaitTime = new TimeData();
	public DamageData Damage = new DamageData();
	public ScoreData scorePoint = new ScoreData();
}
