/// <summary>
/// Which tab the shop opens on; None (the default) is the no-lives view of SureBuyPanel.
/// </summary>
public enum ShopTypeEnum
{
	None,
	Item,
	Coin
}
