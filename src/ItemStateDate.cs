/// <summary>
/// Where and how an item is used on the board: the tapped cell and the tap.
/// </summary>
public class ItemStateDate
{
	public TileContainerBase tileContainerBase;
	public Gesture gesture;
	public bool useInGame;
}
