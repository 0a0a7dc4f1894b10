/*
 * Shows the level-failed dialog. On open it slides the panel in, fades the mask, locks tile moves
 * and shows the level number and score. The confirm button retries the level when lives remain;
 * otherwise it offers a stored life item or the shop. The cancel button returns to the UITest
 * scene, and canClickOrDrag lets only one button press through.
 */
using UnityEngine;

public class LoseTipsPanel : GameBasePanel {

	public TextMeshProController _scoreLabel;
	public TextMeshProController _levelLabel;

	public Transform _sureButton;
	public Transform _cancelButton;
	public Transform _mask;

	private string _currentID;
	
	protected override void Awake ()
	{
		base.Awake ();
		UIEventListener.Get (_sureButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get (_sureButton.gameObject).onDrag += OnDragEvent;
		
		UIEventListener.Get (_cancelButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get (_cancelButton.gameObject).onDrag += OnDragEvent;
	}

	protected override void EventButtonGroup (GameObject go)
	{
		if(go == null)
		{return;}
		
		if(_sureButton.gameObject == go)
		{
			// The first accepted press clears canClickOrDrag, so further presses of either button
			// are ignored.
			if(!canClickOrDrag){return;}
			canClickOrDrag = false;
			SureHandle(go);
		}
		else if(_cancelButton.gameObject == go)
		{
			if(!canClickOrDrag){return;}
			canClickOrDrag = false;
			CancelHandle(go);
		}
	}
	
	public override void Open (WindowInfo info)
	{
		base.Open (info);
		
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Windows"));
		SoundTest.Instance.OnLose();
		CurveInfo tempCI0;
		tempCI0 = new CurveInfo();
		tempCI0.tranObj = _transform;
		tempCI0.curveObj = CurveLibrary.Instance.curve06;
		tempCI0.timeObj= 0.7f;
		// The panel slides from 1050 down to 0 over 0.7 seconds while the mask fades to 0.4 alpha
		// over 0.4 seconds.
		tempCI0.fromValue = 1050f;
		tempCI0.toValue = 0f;
		MoveVerticalTran(tempCI0);
		CurveInfo tempCI;
		tempCI = new CurveInfo();
		tempCI.tranObj = _mask;
		tempCI.timeObj= 0.4f;
		tempCI.fromValue = 0f;
		tempCI.toValue = 0.4f;
		PlayAlphaByCurve(tempCI);
		
		// Tiles stay locked while the dialog is up.
		TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
		this._currentID = info.id;
		
		// info.id must be an integer string, or int.Parse throws.
		_levelLabel.text =  Language.Get<int>("LevelInfoPanel.Label.LevelGrade",int.Parse(info.id));
		_scoreLabel.text = info.score.ToString();
		
		failureReasons(info.levelInfoData, info.winConditionData);
	}

	void failureReasons(LevelInfoData _levelInfoData, WinConditionData _winConditionData)
	{
	}

	private void SureHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));

		if(GameManager.Instance().EnergySystem.GetCurrentEnergyCount() <= 0)
		{
			WindowInfo tempWI = new WindowInfo();
			tempWI.id = this._currentID;
			tempWI.shopTypeEnum = ShopTypeEnum.Item;
			tempWI.parentPanel = UIPanelEnum.LoseTipsPanel;

			// FiveMoreLife is offered before TwityNineMoreLife; with neither, the buy panel opens
			// with no shop type.
			if(GameManager.Instance().ItemSystem.HasItem(ItemType.FiveMoreLife))
			{
				tempWI.itemType = ItemType.FiveMoreLife;
				PanelController.DisplayPanel (UIPanelEnum.SureUsePanel,tempWI);
			}
			else if(GameManager.Instance().ItemSystem.HasItem(ItemType.TwityNineMoreLife))
			{
				tempWI.itemType = ItemType.TwityNineMoreLife;
				PanelController.DisplayPanel (UIPanelEnum.SureUsePanel,tempWI);
			}
			else
			{
				tempWI.shopTypeEnum = ShopTypeEnum.None;
				PanelController.DisplayPanel (UIPanelEnum.SureBuyPanel, tempWI);
			}
		}
		else
		{
			// Clears the chosen pre-level items before the level info panel reopens for a retry.
			TileGameManager.Instance.itemDataList.Clear();
			WindowInfo tempWI = new WindowInfo();
			tempWI.id = this._currentID;
			tempWI.parentPanel = UIPanelEnum.LoseTipsPanel;
			PanelController.DisplayPanel (UIPanelEnum.LevelInfoPanel, tempWI);
		}

	}

	private void CancelHandle(GameObject go)
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		TileGameManager.Instance.isBackFromGame = true;
		Loader.LoadScene("UITest");
	}

	public override void Close ()
	{
		base.Close ();
	}
}
