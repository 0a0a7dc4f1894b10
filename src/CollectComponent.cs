using UnityEngine;

/// <summary>
/// A level target's icon with the count still to go; a tick replaces the count once it is met.
/// The aim banner shows the icon alone.
/// </summary>
public class CollectComponent : MonoBehaviour
{
	public UISprite _sprite;
	public UILabel _countLabel;
	public UISprite _doneSprite;

	public ItemTypeEnum typeEnum;

	private int _count;
	private bool _showCount = true;

	public void UpdateSprite(ItemTypeEnum type)
	{
		typeEnum = type;
		_sprite.spriteName = type.ToString();
	}

	/// <summary>
	/// The target's count.
	/// </summary>
	public void SetCount(int count)
	{
		_count = count;
		UpdateCount(0);
	}

	/// <summary>
	/// How many are met so far: the label shows what is left.
	/// </summary>
	public void UpdateCount(int met)
	{
		int left = Mathf.Max(0, _count - met);
		_countLabel.text = left.ToString();
		_doneSprite.enabled = left == 0 && _showCount;
		_countLabel.enabled = left > 0 && _showCount;
	}

	public void SetSize(int size)
	{
		_sprite.width = size;
		_sprite.height = size;
	}

	public void SetCollectSize(int size)
	{
		SetSize(size);
	}

	public void SetSpriteDepth(int depth)
	{
		_sprite.depth = depth;
	}

	public void LabelEnabled(bool on)
	{
		_showCount = on;
		_countLabel.enabled = on;
	}

	/// <summary>
	/// With true only the icon shows (an anger bar's element): no count and no tick.
	/// </summary>
	public void OnlyShowSprite(bool on)
	{
		if(on)
		{
			LabelEnabled(false);
			_doneSprite.enabled = false;
		}
	}
}
