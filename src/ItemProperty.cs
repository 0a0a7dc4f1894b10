/// <summary>
/// One item of the catalogue in Config/Item_Config: its id, the ItemType it stands for, its name and
/// description keys, its icon, its price in coins and how many come in one purchase.
/// </summary>
public class ItemProperty
{
	public int id;
	public ItemType itemType;
	public string name;
	public string description;
	public string texture;
	public int price;
	public int conbinQuantity;
}
