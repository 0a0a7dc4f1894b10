using UnityEngine;

/// <summary>
/// An item button of the level panels; as a gift row it shows the item's name and how many were
/// given.
/// </summary>
public class LevelItemComponent : MonoBehaviour
{
	public UILabel _nameLabel;
	public UILabel _countLabel;

	public void SetGiftInfo(ItemProperty ip)
	{
		_nameLabel.text = Language.Get(ip.name);
		_countLabel.text = "x" + ip.conbinQuantity;
	}
}
