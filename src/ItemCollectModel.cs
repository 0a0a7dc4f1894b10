/// <summary>
/// A number of one collectable item, as a level drops or asks for it.
/// </summary>
public class ItemCollectModel
{
	public ItemTypeEnum itemType;
	public int itemCount;
}
