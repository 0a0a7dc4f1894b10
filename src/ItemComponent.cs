using UnityEngine;

/// <summary>
/// A row of the shop's item tab: the item's icon, name, bundle size and price in coins.
/// </summary>
public class ItemComponent : GameBaseComponent
{
	public UITexture _icon;
	public TextMeshProController _nameLabel;
	public TextMeshProController _priceLabel;
	public TextMeshProController _quantityLabel;

	public ItemProperty itemData;

	public void SetLevelInfo(ItemProperty data)
	{
		itemData = data;
		_icon.mainTexture = ConfigContext.Instance.GetTexture2D(data.texture);
		_nameLabel.text = Language.Get(data.name);
		_priceLabel.text = Language.Get("ShopPanel.Label.ItemPriceLabel", data.price);
		_quantityLabel.text = data.conbinQuantity > 1 ? "x" + data.conbinQuantity : string.Empty;
	}
}
