/// <summary>
/// A passed level in the player data template. Two entries for the same level id are equal, so a
/// list keeps one entry per level.
/// </summary>
public class LevelPassedData
{
	public int id;
	public int star;
	public int score;

	public override bool Equals(object obj)
	{
		LevelPassedData other = obj as LevelPassedData;
		return other != null && other.id == id;
	}

	public override int GetHashCode()
	{
		return id;
	}
}
