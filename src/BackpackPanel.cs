/*
 * Runs the backpack window: it wires the more, close and optional offer-wall buttons to the shared
 * click handler, fills the item component from the item system, and shows the player's coin total.
 * Awake builds the empty item list and the listeners, and Start then hands the list to the
 * backpack component. Each Open plays the slide-in animation, refreshes the coin label, and one
 * frame later refreshes and sorts the items. The more button jumps straight to the coin shop. The
 * close button animates out and then returns to the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackpackPanel : GameBasePanel
{
	public Transform UpRightAnchor;
	public Transform _mask;
	
	public Transform _freeButton;
	public Transform _moreButton;
	public Transform _closeButton;
	public Transform _propGroup;

	//offerwall button/table
	public Transform freeCoinsButton;
	//field
	public TextMeshProController _coinLabel;

	public BackpackComponent _backpackComponent;
	
	//私有属性
	private List<ItemProperty> _itemPropertyList;
	//Base Function

	protected override void Awake()
	{
		base.Awake();
		// Starts empty so that Start still passes a list, not null, when the item configuration
		// has not arrived yet.
		_itemPropertyList = new List<ItemProperty>();

		//SetActive offerwall button base on server flag
		if(!GameConfigManager.Instance.toggleOfferwall ){
			freeCoinsButton.gameObject.SetActive(false);
		}

		//初始化按钮事件
		UIEventListener.Get(_moreButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_moreButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(_closeButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_closeButton.gameObject).onDrag += OnDragEvent;

		
		// Listeners are attached only while the offer wall is enabled, so the button hidden above
		// never reaches EventButtonGroup.
		if(GameConfigManager.Instance.toggleOfferwall){
			UIEventListener.Get(freeCoinsButton.gameObject).onClick +=OnClickEvent;
			UIEventListener.Get(freeCoinsButton.gameObject).onDrag +=OnDragEvent;
		}
	}
	
	protected override void EventButtonGroup(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		if (_moreButton.gameObject == go) 
		{
			// Shared guard from the base panel: once one handler runs, the flag stays false, so
			// further taps on more or close are ignored until it is set back to true.
			if (!canClickOrDrag)
			{
				return;
			}
			canClickOrDrag = false;
			MoreHandle(go);
		}	
		else if (_closeButton.gameObject == go) 
		{
			if (!canClickOrDrag)
			{
				return;
			}
			canClickOrDrag = false;
			CloseHandle(go);

		} else if (freeCoinsButton.gameObject == go){

			// This branch neither checks nor clears canClickOrDrag, so every tap opens the offer
			// wall again.
			OfferWallHandle(go);
			
		}
	}
	
	protected override void Start()
	{
		base.Start();

		if (GameManager.Instance().ItemSystem.HasGetItemConfig())
		{
			// Replaces the empty list from Awake only when the item system reports that its
			// configuration is loaded.
			_itemPropertyList = GameManager.Instance().ItemSystem.GetItemPropertyList();
		}
		_backpackComponent.InitBackpackItem(_itemPropertyList);
	}
	
	/***************************************/
	/*Public Function*/

	public override void Open(WindowInfo info) {
		base.Open(info);

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		PlayOpenAnimation();
		
		//更新label
		_coinLabel.text = GameManager.Instance().ItemSystem.GetAllCoin().ToString();
		// The refresh and sort run one frame after Open through the scheduler, and the refresh
		// comes first so the sort works on the updated items.
		ScheduledTaskManager.main.WaitForFrame(1).Then(delegate {
			_backpackComponent.RefreshAllGameItem();
			_backpackComponent.ToSortItems();
		});
	}
	
	//private Event Handler
	private void MoreHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		// The backpack is hidden at once with no close animation, and the shop learns its parent
		// and its Coin tab from the WindowInfo.
		PanelController.HidePanel(UIPanelEnum.BackpackPanel);
		WindowInfo info = new WindowInfo();
		info.parentPanel = UIPanelEnum.BackpackPanel;
		info.shopTypeEnum = ShopTypeEnum.Coin;
		PanelController.DisplayPanel(UIPanelEnum.ShopPanel, info);
	}
	
	private void CloseHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		PlayCloseAnimation();
		// Waits 0.4 s, the length of the longest close tween, so the panel is only hidden and
		// replaced by the map after it has slid away.
		ScheduledTaskManager.main.WaitFor(0.4f).Then(delegate {
			PanelController.HidePanel(UIPanelEnum.BackpackPanel);			
			WindowInfo info = new WindowInfo();
			info.parentPanel = UIPanelEnum.BackpackPanel;
			
			PanelController.DisplayPanel(UIPanelEnum.MapPanel, info);
		});
	}
	
	private void OfferWallHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		AdvertisementManager.GetInstance().ShowOfferWall();
	}
	
	private void OnUpdateCoinLabel()
	{
		_coinLabel.text = GameManager.Instance().ItemSystem.GetAllCoin().ToString();
	}
	
	private void OnBackpackGameItem(object obj)
	{
		_backpackComponent.RefreshGameItem(obj);
	}
	
	public override void Close() 
	{
		base.Close();
	}
	
	/****************/
	/*private Function*/
	private void PlayOpenAnimation()
	{
		// The panel slides from y 1050 down to 0 over 0.7 s, the top-right anchor moves from 150
		// to -150 on the same curve, and the mask fades in to alpha 0.4 over 0.4 s.
		CurveInfo info = new CurveInfo();
		info.tranObj = _transform;
		info.curveObj = CurveLibrary.Instance.curve06;
		info.timeObj = 0.7f;
		info.fromValue = 1050f;
		info.toValue = 0f;
		MoveVerticalTran(info);
		
		CurveInfo info1 = new CurveInfo();
		info1.tranObj = UpRightAnchor;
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
		// The open motion runs in reverse with shorter times (0.4 s, 0.3 s and 0.2 s), so the
		// whole panel has left the screen after 0.4 s.
		CurveInfo info = new CurveInfo();
		info.tranObj = _transform;
		info.curveObj = CurveLibrary.Instance.curve07;
		info.timeObj = 0.4f;
		info.fromValue = 0f;
		info.toValue = 1050f;
		MoveVerticalTran(info);
		
		CurveInfo info1 = new CurveInfo();
		info1.tranObj = UpRightAnchor;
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
