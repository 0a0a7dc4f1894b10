using UnityEngine;

/// <summary>
/// A row of the shop's coin tab: a coin pack's image, name and price. The offer-wall row uses it
/// without a pack.
/// </summary>
public class CoinComponent : GameBaseComponent
{
	public UITexture _icon;
	public TextMeshProController _nameLabel;
	public TextMeshProController _priceLabel;

	public CoinProperty coinData;

	public void SetCoinInfo(CoinProperty data)
	{
		coinData = data;
		_icon.mainTexture = ConfigContext.Instance.GetTexture2D(data.image);
		_nameLabel.text = Language.Get(data.name);
		_priceLabel.text = Language.Get("ShopPanel.Label.CoinPriceLabel", data.price);
	}
}
