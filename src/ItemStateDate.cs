/// <summary>
/// How an item is used: in a level (on the board) or outside one.
/// </summary>
public class ItemStateDate
{
	public bool useInGame;
}
