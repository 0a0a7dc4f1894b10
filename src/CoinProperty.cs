/// <summary>
/// A real-money product of Config/Coin_Config: its store id, the server's id for it (p_id), its kind
/// ("shop" coin pack, "maplevel" ad removal, "gamelevel" in-level item, "resurrectionlevel"
/// continue), its name key, image and price.
/// </summary>
public class CoinProperty
{
	public string id = string.Empty;
	public string p_id;
	public string type;
	public string name;
	public string image;
	public float price;
}
