/*
 * Shows the seven-day login reward window. Each Open destroys and rebuilds one DailyGiftComponent
 * per entry in ConnectionManager.GiftInfoList, marks each day as collected, pending or today, and
 * shows the days left until the reset. If the game manager has no reward state yet, it sends a
 * day-reward request and shows a loading effect. If a gift is already being received, it applies
 * the success path at once. OnDailyGiftReceiveSuc marks today's entry as collected, advances
 * Reward_n and moves a shared cherry effect onto it. Close destroys the components so the next
 * Open starts from fresh data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//启动数据时保存此数据，更新
[Serializable]
public class GiftData{

	public int giftID;
	public int giftCount;

	public GiftData(){
	}
}

//启动数据时保存此数据，更新
[Serializable]
public class GiftInfoData{
	public int day;
	public int login;
	public int status;
	/// <summary>
	/// Starts with an empty GiftData, so a new entry never has a null gift.
	/// </summary>
	public GiftData giftData= new GiftData();

	public GiftInfoData(){
	}
}

public class DailyLandingPanel : GameBasePanel
{

	
	//field
	public Transform upRightAnchor;
	public Transform loadingTran;
	public Transform _mask;
	public Transform _closeButton;
	public TextMeshProController _dayToCleanLabel;
	public UITable _giftTable;
	
	
	
	//私有属性
	private List<DailyGiftComponent> _dailyGiftComList;
	private List<GiftInfoData> _dailyGiftData;

	private Transform _cherryEffect;	//每日领取礼物的特效
	
	//Base Function
	protected override void Awake()
	{
		base.Awake();

		_dailyGiftComList = new List<DailyGiftComponent>();
		_dailyGiftData = new List<GiftInfoData>();

		//默认载入的时候加载
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;
		GetLoadingEffect(loadingTran);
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
	public override void Open(WindowInfo info) {

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		
		PlayOpenAnimation();
		ScheduledTaskManager.main.WaitFor(0.7f).Then(delegate {

			// base.Open is delayed 0.7 s, the length of the slide-in, while the rest of Open runs
			// at once.
			base.Open(info);
		});

		//创建特效
		if (_cherryEffect == null)
		{
			// The effect is created once, stays hidden until a gift is received, and is reused
			// afterwards.
			Transform t = GameObjectUtil.LoadGameObject("Effect01/Prefab/UIFx/CherryEffect");
			_cherryEffect = GameObjectUtil.InstantiateObject(t.transform);
			_cherryEffect.gameObject.SetActive(false);
		}


		//先通知进入界面了，数据请求来决定自己能不能领取
		TileGameManager.Instance.openedDailyPanel = true;
		
		//通过得到的奖励清道夫数据，重新自动生成界面
		ClearDailyLoading(_dailyGiftComList);
		CreateGiftFromConfig ();

		//连续7天每天登录获取奖励
		int leftDay = 0;
		// Days left is 8 minus Today_n, clamped to 0..7, e.g. Today_n 3 gives 5, 0 gives 8 and
		// then 7, and 10 gives -2 and then 0.
		leftDay = 8 - ConnectionManager.Instance.Today_n;
		if(leftDay < 0)
		{
			leftDay = 0;
		}
		if(leftDay > 7) 
		{
			leftDay = 7;
		}

		//消除天数打开界面同时刷新
		UpdateCleanDay(leftDay);

		//如果不是服务器返回数据了，就发送请求；收到服务器返回数据也不用请求了
		if ( !TileGameManager.Instance.hasDailyGiftToGet && !TileGameManager.Instance.hasGettedGift){
			ConnectionManager.Instance.SentDayRewardRequest ();	//发送每日更新与领取奖励请求
			SetLoadingEffectEnable(true);
		}
		else if ( TileGameManager.Instance.hasDailyGiftToGet && TileGameManager.Instance.hasGettedGift 
		         && ConnectionManager.Instance.isRecivingGift){
			OnDailyGiftReceiveSuc ();
		}

	}
	
	//private Event Handler
	
	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		PlayCloseAnimation();
		ScheduledTaskManager.main.WaitFor(0.4f).Then(delegate {
			PanelController.HidePanel(UIPanelEnum.DailyLandingPanel);
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.DailyLandingPanel;
			
			PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);
		});	
	}
	
	private void CreateGiftFromConfig()
	{
		// Stores the same list object as ConnectionManager, so changes made later, such as login =
		// 1, are visible through both.
		_dailyGiftData = ConnectionManager.Instance.GiftInfoList;			//保存好的数据对象，后续用于获取奖励的时候使用
		
		Transform t = GameObjectUtil.LoadGameObject("Component/DailyGiftComponent");	
		for (int i = 0; i < _dailyGiftData.Count; i++)
		{
			DailyGiftComponent dailyComponent = GameObjectUtil.InstantiateObject(t).GetComponent<DailyGiftComponent>();
			dailyComponent.name = "DailyGiftComponent-"+i;
			// Each clone is parented under the table with unit scale and zero position, and the
			// table's Reposition then lays out all of them.
			dailyComponent.transform.parent = _giftTable.transform;
			dailyComponent.transform.localScale = Vector3.one;
			dailyComponent.transform.localPosition = Vector3.zero;
			dailyComponent.SetGiftInfo(_dailyGiftData[i]);
			_dailyGiftComList.Add(dailyComponent);
		}
		SetInfo(_dailyGiftComList);
		_giftTable.Reposition();
	}


	//_list	==>相当于纸牌中bottomcap牌堆里面的扑克牌
	//知道从哪一天开始的，哪一天已经领取，哪一天应领取，以调整每天里面的红点或灰点状态
	private void SetInfo(List<DailyGiftComponent> _list) 
	{
		// Days after Reward_n are none and earlier days hasGift. When a component's day equals
		// Today_n, the whole list is walked again. With login 0, the day equal to Reward_n becomes
		// isToday and either getGift and selected, or none if the gift was already taken.
		// Otherwise day Reward_n - 1 shows hasGift and is selected. For example, Reward_n 3,
		// Today_n 3, login 0, not yet taken: days 1 and 2 are hasGift, day 3 is getGift and
		// selected, and days 4 and later are none.
		foreach (DailyGiftComponent _com in _list) 
		{
			//GetGiftEnum 如果那天大于应领取的天数，就是none;小于领取的天数就是hasGift;如果与应领取的天数相同，则视情况而定
			if (_com.dailyGiftData.day > ConnectionManager.Instance.Reward_n) {								
				_com.UpdateGiftButton (GetGiftEnum.none, false);
			} else if (_com.dailyGiftData.day < ConnectionManager.Instance.Reward_n) {
				_com.UpdateGiftButton (GetGiftEnum.hasGift, false);
			} 
			if (_com.dailyGiftData.day == ConnectionManager.Instance.Today_n) {
				if (_com.dailyGiftData.login == 0) {
					foreach (DailyGiftComponent ddd in _list) {
						if (ddd.dailyGiftData.day == ConnectionManager.Instance.Reward_n) {
							ddd.isToday = true;
							if (TileGameManager.Instance.hasGettedGift) {
								ddd.UpdateGiftButton (GetGiftEnum.none, false);
								ddd.SelectedDay (false);
							} else {
								ddd.UpdateGiftButton (GetGiftEnum.getGift, false);
								ddd.SelectedDay (true);
							}
						} else {
							ddd.SelectedDay (false);
						}
					}
				} else {
					foreach (DailyGiftComponent ddd in _list) {
						if (ddd.dailyGiftData.day == ConnectionManager.Instance.Reward_n - 1) {
							ddd.UpdateGiftButton (GetGiftEnum.hasGift, false);
							ddd.SelectedDay (true);
						} else if (ddd.dailyGiftData.day == ConnectionManager.Instance.Reward_n) {
							ddd.UpdateGiftButton (GetGiftEnum.none, false);
							ddd.SelectedDay (false);
						} else {
							ddd.SelectedDay (false);
						}
					}
				}
			}

		}
	}
	
	//领取奖励成功更新UI
	private void OnDailyGiftReceiveSuc()
	{
		SetLoadingEffectEnable(false);

		// Reward_n increases once for each component flagged isToday, and each one gets the effect
		// moved under it with its local transform reset.
		foreach (DailyGiftComponent ddd in _dailyGiftComList) {
			if (ddd.isToday) {
				ddd.dailyGiftData.login = 1;
				ConnectionManager.Instance.Reward_n++;
				ddd.UpdateGiftButton (GetGiftEnum.hasGift, true);

				if (_cherryEffect != null)
				{
					_cherryEffect.gameObject.SetActive(false);
					_cherryEffect.parent = ddd.transform;
					_cherryEffect.localPosition = Vector3.zero;
					_cherryEffect.localEulerAngles = Vector3.zero;
					_cherryEffect.localScale = Vector3.one;
					_cherryEffect.gameObject.SetActive(true);
				}
			}
		}
		// Cleared last so Open does not apply the success path again for the same gift.
		ConnectionManager.Instance.isRecivingGift = false;

	}

	private void OnDayRewardFailed()
	{
		SetLoadingEffectEnable(false);
		// After 0.5 s the panel closes only if it is still open, and the 0.4 s inner wait matches
		// the close slide before returning to the map.
		ScheduledTaskManager.main.WaitFor(0.5f).Then(delegate {
			if ( PanelController.HasPanelOpened( UIPanelEnum.DailyLandingPanel)){
				PlayCloseAnimation();
				ScheduledTaskManager.main.WaitFor(0.4f).Then(delegate {
					PanelController.HidePanel(UIPanelEnum.DailyLandingPanel);
					WindowInfo info = new WindowInfo();
					info.parentPanel = UIPanelEnum.DailyLandingPanel;
					
					PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);
				});
			}
		});

	}

	private void UpdateCleanDay(int leftDay)
	{
		_dayToCleanLabel.text = Language.Get<string>("DailyGiftComponent.Label.ResetDay", leftDay.ToString());



	}
	
	private void ClearDailyLoading(List<DailyGiftComponent> _com)
	{
		// Null or empty lists return early, otherwise each GameObject is destroyed and the list is
		// emptied so CreateGiftFromConfig can add a fresh set.
		if (_com == null || _com.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < _com.Count; i++)
		{
			DestroyObject(_com[i].gameObject);
		}
		_com.Clear();
	}
	//移除GameObject
	public override void Close() 
	{
		// Destroys the components before the base close, so a later Open never shows two sets of
		// days.
		ClearDailyLoading(_dailyGiftComList);
		base.Close();
	}
	
	private void PlayOpenAnimation()
	{
		CurveInfo info = new CurveInfo();
		info.tranObj = _transform;
		info.curveObj = CurveLibrary.Instance.curve06;
		info.timeObj = 0.7f;
		// Same timings as the backpack window: a 0.7 s slide from 1050 to 0, the anchor moving 150
		// to -150, and the mask fading to 0.4 over 0.4 s.
		info.fromValue = 1050f;
		info.toValue = 0f;
		MoveVerticalTran(info);
		
		CurveInfo info1 = new CurveInfo();
		info1.tranObj = upRightAnchor;
		info1.curveObj = CurveLibrary.Instance.curve06;
		info1.timeObj = 0.7f;
		info1.fromValue = 150f;
		info1.toValue = -150f;
		MoveAnchorByTop(info1);
		
		CurveInfo info2 = new CurveInfo();
		info2.tranObj = _mask;
		info2.timeObj = 0.4f;
		info2.fromValue = 0f;
		info2.toValue = 0.4f;	
		PlayAlphaByCurve(info2);
	}
	
	private void PlayCloseAnimation()
	{
		// Reverses the opening motion in 0.4 s, 0.3 s and 0.2 s, so callers wait 0.4 s before
		// hiding the panel.
		CurveInfo info = new CurveInfo();
		info.tranObj = _transform;
		info.curveObj = CurveLibrary.Instance.curve07;
		info.timeObj = 0.4f;
		info.fromValue = 0f;
		info.toValue = 1050f;
		MoveVerticalTran(info);
		
		CurveInfo info1 = new CurveInfo();
		info1.tranObj = upRightAnchor;
		info1.curveObj = CurveLibrary.Instance.curve07;
		info1.timeObj = 0.3f;
		info1.fromValue = -150f;
		info1.toValue = 150f;
		MoveAnchorByTop(info1);
		
		CurveInfo info2 = new CurveInfo();
		info2.tranObj = _mask;
		info2.timeObj = 0.2f;
		info2.fromValue = 0.4f;
		info2.toValue = 0f;	
		PlayAlphaByCurve(info2);
	}
}
