/// <summary>
/// A booster picked before a level starts.
/// </summary>
public class ItemData
{
	public int itemID;
	public int itemCount;
}
