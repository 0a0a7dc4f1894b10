using UnityEngine;

/// <summary>
/// A level's button on the map: its number, the stars won, a lock while it is closed and a mark
/// on battle levels. A tap goes to BackGroundControl.ChooseLevelHandle.
/// </summary>
public class LevelChoose : MonoBehaviour
{
	public tk2dTextMesh _levelLabel;
	public tk2dSprite _lockSprite;
	public tk2dSprite _battleSprite;
	public tk2dSprite[] _stars;

	public PlayerLevelData playerInfo;

	void Awake()
	{
		SetIsBattle(false);
	}

	void Start()
	{
		BackGroundControl control = GameObjectUtil.FindObjectByType<BackGroundControl>();
		if(control != null)
		{
			GetComponent<tk2dUIItem>().sendMessageTarget = control.gameObject;
		}
	}

	public void SetLevel(PlayerLevelData data)
	{
		playerInfo = data;
		_levelLabel.text = int.Parse(data.id).ToString();
		showLock = data.locked;
		StarEnable(true);
	}

	public void SetIsBattle(bool isBattle)
	{
		_battleSprite.enabled = isBattle;
	}

	/// <summary>
	/// Shows the stars won on this level, or hides them all.
	/// </summary>
	public void StarEnable(bool isShow)
	{
		for(int i = 0; i < _stars.Length; i++)
		{
			_stars[i].enabled = isShow && playerInfo != null && i < playerInfo.star;
		}
	}

	public bool showLock
	{
		set { _lockSprite.enabled = value; }
	}
}
