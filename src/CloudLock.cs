using UnityEngine;

/// <summary>
/// The cloud over a closed area of the map. Once the level before the area is passed it shows a
/// lock and the keys held, and a tap goes to BackGroundControl.ChooseLevelHandle.
/// </summary>
public class CloudLock : MonoBehaviour
{
	public tk2dSprite _lockSprite;
	public tk2dTextMesh _areaLabel;
	public tk2dTextMesh _keyLabel;

	public string area;
	public bool locked;

	private bool _showLock;

	void Start()
	{
		BackGroundControl control = GameObjectUtil.FindObjectByType<BackGroundControl>();
		if(control != null)
		{
			GetComponent<tk2dUIItem>().sendMessageTarget = control.gameObject;
		}
	}

	public void SetCloud(string _area)
	{
		_areaLabel.text = "Area " + _area;
	}

	/// <summary>
	/// The lock and key count show, and the cloud takes taps, only while the lock shows.
	/// </summary>
	public bool showLock
	{
		get { return _showLock; }
		set
		{
			_showLock = value;
			_lockSprite.enabled = value;
			_keyLabel.text = "";
			GetComponent<tk2dUIItem>().enabled = value;
			GetComponent<BoxCollider>().enabled = value;
		}
	}

	/// <summary>
	/// Shows the keys friends sent against the keys the area needs.
	/// </summary>
	public void RefreshKeyShow()
	{
		int keys = 0;
		if(EasySaveManager.IsInfoExist(ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "AreaKeyCount"))
		{
			keys = EasySaveManager.LoadInt(ConnectionManager.Instance.Account, FileEnum.PlayerInfo.ToString(), "AreaKeyCount");
		}
		_keyLabel.text = keys + "/" + ConfigContext.Instance.GetNeedKeyByArea();
	}

	public void PlayShakeAnimation()
	{
		transform.localScale = Vector3.one;
		LeanTween.scale(gameObject, Vector3.one * 1.05f, 0.15f).setOnComplete(delegate() {
			LeanTween.scale(gameObject, Vector3.one, 0.15f);
		});
	}

	/// <summary>
	/// The lock goes and the cloud shrinks away.
	/// </summary>
	public void PlayUnLockAnimation()
	{
		locked = false;
		showLock = false;
		LeanTween.scale(gameObject, Vector3.zero, 0.5f).setOnComplete(delegate() {
			gameObject.SetActive(false);
		});
	}
}
