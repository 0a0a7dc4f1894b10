/// <summary>
/// An item as the catalogue describes it: its id, name and description keys, icon, coin price and
/// how many come in a bundle.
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
