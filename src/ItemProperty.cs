/// <summary>
/// An item as the shop and the gift lists show it: id, name and description keys, picture, price
/// in coins and how many come together.
/// </summary>
public class ItemProperty
{
	public int id;
	public string name;
	public string description;
	public string texture;
	public int price;
	public int conbinQuantity;
}
