/*
 * Shows a window that slides in from above with a fading mask and has only a close button. Closing
 * reverses the motion and, after 0.4 s, hides the window and opens the map with this panel as its
 * parent.
 */
using UnityEngine;

public class ClearancePanel : GameBasePanel
{
	
	//field
	public Transform _closeButton;

	public Transform _mask;
	
	//Base Function
	
	protected override void Awake()
	{
		base.Awake();

		//初始化按钮事件
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
	}
	
	protected override void EventButtonGroup(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		if (_closeButton.gameObject == go) 
		{
			if (!canClickOrDrag)
			{
				return;
			}
			canClickOrDrag = false;
			CloseHandle(go);
		}
	}
	
	/***************************************/
	/*Public Function*/
	public override void Open(WindowInfo info)
	{
		base.Open(info);

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));

		CurveInfo info0 = new CurveInfo();
		info0.tranObj = _transform;
		info0.curveObj = CurveLibrary.Instance.curve06;
		info0.timeObj = 0.7f;
		// Slides from y 1050 to 0 over 0.7 s while the mask fades to alpha 0.4 over 0.4 s.
		info0.fromValue = 1050f;
		info0.toValue = 0f;
		MoveVerticalTran(info0);
		
		CurveInfo info1 = new CurveInfo();
		info1.tranObj = _mask;
		info1.timeObj = 0.4f;
		info1.fromValue = 0f;
		info1.toValue = 0.4f;	
		PlayAlphaByCurve(info1);
	}	
	
	//private Event Handler
	
	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

		// Reverses the opening motion in 0.4 s with a 0.2 s mask fade, and the 0.4 s wait below
		// lets the slide finish before the window is hidden.
		CurveInfo info0 = new CurveInfo();
		info0.tranObj = _transform;
		info0.curveObj = CurveLibrary.Instance.curve07;
		info0.timeObj = 0.4f;
		info0.fromValue = 0f;
		info0.toValue = 1050f;
		MoveVerticalTran(info0);
		
		CurveInfo info1 = new CurveInfo();
		info1.tranObj = _mask;
		info1.timeObj = 0.2f;
		info1.fromValue = 0.4f;
		info1.toValue = 0f;	
		PlayAlphaByCurve(info1);
		
		ScheduledTaskManager.main.WaitFor(0.4f).Then(delegate {
			PanelController.HidePanel(UIPanelEnum.ClearancePanel);
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.ClearancePanel;
			PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);
		});
	}
	
	public override void Close() 
	{
		base.Close();
	}
}
