/*
 * Sells one permanent life slot for coins. Open shows the price and the cap the player would
 * reach. Both buttons pass through EventButtonGroup, which turns off clicks before acting so that
 * a double tap acts once. Buying with too few coins opens the coin shop over this panel and turns
 * clicks back on; otherwise the coins are taken locally and on the server, the cap goes up by one
 * and the panel hides.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raises the lives cap by one for good, for coins; opened from SureBuyPanel's no-lives view. Short
/// of coins, the coin shop opens over it.
/// </summary>
public class AddLifeForeverPanel : GameBasePanel
{
	private const int AddLifeSizePrice = 100;

	public Transform _buyButton;
	public Transform _closeButton;
	public TextMeshProController _priceLabel;
	public TextMeshProController _sizeLabel;

	protected override void Awake()
	{
		base.Awake();
		UIEventListener.Get(_buyButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
	}

	protected override void EventButtonGroup(GameObject go)
	{
		if(go == null || !canClickOrDrag) return;
		canClickOrDrag = false;
		if(_buyButton.gameObject == go){
			BuyHandle(go);
		}else if(_closeButton.gameObject == go){
			CloseHandle(go);
		}
	}

	public override void Open(WindowInfo info)
	{
		base.Open(info);
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		_priceLabel.text = "x " + AddLifeSizePrice;
		// Shows the cap after buying, so a cap of 5 reads 6.
		_sizeLabel.text = Language.Get("AddLifeForeverPanel.Label.Size", GameManager.Instance().EnergySystem.GetCurrentEnergySize() + 1);
	}

	private void BuyHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		if(GameManager.Instance().ItemSystem.GetAllCoin() < AddLifeSizePrice){
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.AddLifeForeverPanel;
			info.shopTypeEnum = ShopTypeEnum.Coin;
			PanelController.DisplayPanel(UIPanelEnum.ShopPanel, info);
			canClickOrDrag = true;
			return;
		}
		GameManager.Instance().ItemSystem.RemoveCoin(AddLifeSizePrice);
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateCoinLabel);
		Dictionary<string, string> data = new Dictionary<string, string>();
		// The server gets the spend as a negative amount, "-100".
		data.Add("coin", "-" + AddLifeSizePrice);
		ConnectionManager.Instance.SentAddCoinsRequest(data);
		GameManager.Instance().EnergySystem.AddEnergySize(1);
		PanelController.HidePanel(UIPanelEnum.AddLifeForeverPanel);
	}

	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		PanelController.HidePanel(UIPanelEnum.AddLifeForeverPanel);
	}
}
