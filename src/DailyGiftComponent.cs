using UnityEngine;

/// <summary>
/// One day of the seven-day login calendar: the day, its gift, and whether the gift is still to
/// come, ready to claim or claimed.
/// </summary>
public class DailyGiftComponent : MonoBehaviour
{
	public UILabel _dayLabel;
	public UILabel _giftLabel;
	public UISprite _stateSprite;
	public UISprite _selectedSprite;

	public GiftInfoData dailyGiftData;
	public bool isToday;

	public void SetGiftInfo(GiftInfoData data)
	{
		dailyGiftData = data;
		_dayLabel.text = Language.Get("DailyGiftComponent.Label.Day", data.day);
		_giftLabel.text = "x" + data.giftData.giftCount;
	}

	/// <summary>
	/// Shows the gift's state; a claim also pops the row.
	/// </summary>
	public void UpdateGiftButton(GetGiftEnum state, bool animate)
	{
		_stateSprite.spriteName = state == GetGiftEnum.none ? "" : "Daily_" + state.ToString();
		if(animate)
		{
			transform.localScale = Vector3.one * 1.2f;
			LeanTween.scale(gameObject, Vector3.one, 0.3f);
		}
	}

	public void SelectedDay(bool isSelected)
	{
		_selectedSprite.enabled = isSelected;
	}
}
