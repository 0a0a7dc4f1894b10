/*
 * Shows a plain dialog with a single yes button that plays a sound and hides the panel, with no
 * animation and no follow-up panel.
 */
using UnityEngine;
 
public class CustomerServicePanel : GameBasePanel  {
	
	//field
	public Transform _yesButton;

	protected override void Awake()
	{
		base.Awake();
		//初始化按钮事件
		UIEventListener.Get(_yesButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_yesButton.gameObject).onDrag += OnDragEvent;

	}
	
	protected override void EventButtonGroup(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		if (_yesButton.gameObject == go) 
		{
			if (!canClickOrDrag)
			{
				return;
			}
			canClickOrDrag = false;
			YesHandle(go);
		}
	}
	
	/***************************************/
	/*Public Function*/
	public override void Open(WindowInfo info)
	{
		base.Open(info);

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
	}
	
	//private Event Handler
	
	private void YesHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

		PanelController.HidePanel(UIPanelEnum.CustomerServicePanel);

	}
	
	public override void Close() 
	{
		base.Close();
	}
}
