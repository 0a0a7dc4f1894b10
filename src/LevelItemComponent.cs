using UnityEngine;

/// <summary>
/// A booster button: the item's icon and how many the player owns, a tick when it is picked for the
/// next level, and a lock (forbit) the level bar can show. As a gift row it shows how many come in
/// the gift instead. It is named after its item ("LevelItemHammer").
/// </summary>
public class LevelItemComponent : GameBaseComponent
{
	public UITexture _icon;
	public TextMeshProController _nameLabel;
	public TextMeshProController _countLabel;
	public UISprite _checkSprite;
	public UISprite forbit;

	public int id;
	public ItemType itemType;
	/// <summary>
	/// The real-money product that buys this item inside a level, if any.
	/// </summary>
	public CoinProperty coinData;

	private int _itemCount;

	public int ItemCount
	{
		get { return _itemCount; }
		set
		{
			_itemCount = value;
			_countLabel.text = value.ToString();
		}
	}

	public void UpdateComponent(ItemProperty data)
	{
		SetItem(data);
		ItemCount = GameManager.Instance().ItemSystem.GetItemCount(itemType);
		CheckItem(false);
	}

	public void SetGiftInfo(ItemProperty data)
	{
		SetItem(data);
		_countLabel.text = "x" + data.conbinQuantity;
		CheckItem(false);
	}

	public void CheckItem(bool isCheck)
	{
		_checkSprite.enabled = isCheck;
	}

	private void SetItem(ItemProperty data)
	{
		id = data.id;
		itemType = GameManager.Instance().ItemSystem.GetItemTypeByID(data.id);
		name = "LevelItem" + itemType;
		_nameLabel.text = Language.Get(data.name);
		_icon.mainTexture = ConfigContext.Instance.GetTexture2D(data.texture);
	}
}
