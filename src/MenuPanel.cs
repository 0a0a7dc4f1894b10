/*
 * In-game HUD for a tile-matching level. After a short delay it reads the level data from
 * TileGameManager and builds the move or time counter, the target and collect icons, the star
 * progress bar, the booster buttons and, in battle levels, the blood and anger bars. Open
 * subscribes to nine TileGameManager events, and Close and OnDestroy remove them; those events
 * keep the counters, the score and the popups current. NGUI clicks reach EventButtonGroup, which
 * routes them to the settings, audio, restart, exit, direction and item handlers. Restart and exit
 * load the "UITest" scene at once, or, during a no-match reshuffle, set flags that
 * OnNoMatchedComplete acts on later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;  

public class MenuPanel : GameBasePanel
{
	public Transform _horizatolButton;
	public Transform _verticalButton;
	public Transform _directionChooseTran;
	public UISprite horiztalSprite;
	public UISprite verticalSprite;
	public UISprite backgroundSprite;
	public UISprite maskSprite;
	
	public UIGrid _itemParent;
	public Transform _labelGroup;
	public Transform _collectGroup;
	public Transform _rightTop;
	public Transform _topCenter;
	public Transform _noMatchTran;
	public Transform _awardTran;
	
	public Transform _aimGroup;
	public TextMeshProController _aimLabel;
	public UIGrid _aimGrid;
    
	public Transform _settingGroup;
	public Transform _musicButton;
	public Transform _soundButton;
	public Transform _replayButton;
	public Transform _exitButton;
	
	public Transform _settingButton;
	public Transform _cancelButton;
	public Transform _skipButton;
	
	public UISprite _settingButtonSprite;
	public UISprite _musicMute;
	public UISprite _soundMute;
	
	public UISprite guideLableBackground;
	public UISprite guideArrow;
	public Transform _bloodGroup;
	public Transform _guideGroup;
	public LabelUpTool _enemyTool;
	public LabelUpTool _hamsterTool;
	public LabelUpTool _enemyAngryTool;
	public LabelUpTool _hamsterAngryTool;
	
	public ScoreProcessComponent _scoreProcessComponent;
    
	public TextMeshProController _typeCountLabel;
	public TextMeshProController _typeLabel;
	public TextMeshProController _scoreLabel;
    
	public UIGrid _collectGrid;
	
	public TextMeshProController _guideLabel;
	public UIGrid _heroCollectGrid;
	public UIGrid _enemyCollectGrid;
	
	/// <summary>
	/// The full move or time limit, read in WaitForSecond and raised by extra-move, extra-time and
	/// resurrection items. typeLeft is derived from it as the limit minus what has been used,
	/// clamped at zero.
	/// </summary>
	private int typeCount = 0;
	private int typeLeft = 0;
	/// <summary>
	/// Last score from OnConditionChange. It is kept so ChangeLanguageHandle can redraw the score
	/// label.
	/// </summary>
	private int score = 0;
	
	/// <summary>
	/// In battle levels, OnConditionChange lowers this by one each time the reported move count
	/// differs from currentMoves, and stops at zero.
	/// </summary>
	private int enemyFightCount = 0;
	private int currentMoves = 0;
	
	/// <summary>
	/// Starts as a default instance and is replaced in WaitForSecond, 0.2 s after Start. Handlers
	/// that read countType or levelType before then see the default values.
	/// </summary>
	LevelInfoData _levelInfoData = new LevelInfoData();

	/// <summary>
	/// Booster buttons built by InitItem. EventButtonGroup searches this list to decide whether a
	/// click is an item use.
	/// </summary>
	public List<LevelItemComponent> _levelItemComponentList;
	
	/// <summary>
	/// Holds only the counters in the collect grid, not their aim-grid copies. The collection, ice
	/// and stone handlers find entries here by typeEnum.
	/// </summary>
	private List<CollectComponent> _collectComponentList;

	/// <summary>
	/// Near-zero scale that the no-match and award popups start from before PlayCurveByScale grows
	/// them.
	/// </summary>
	private Vector3 smallVec = new Vector3(0.001f,0.001f,0.001f);

	/// <summary>
	/// Scene markers found in Awake. A missing marker leaves its field null, and SetMiddleGroupPos
	/// then falls back to another offset.
	/// </summary>
	private Transform _bloodPos;
	private Transform _screenBottom;
	private Transform _collectPos;
	private Transform _collectTilePos;

	private Camera _battleCamera;
	
	/// <summary>
	/// Lockout in seconds after a music or sound toggle before canClickSettingButton is set again.
	/// </summary>
	private float settingButtonCoolDown;
	/// <summary>
	/// Set by Update on the first left-button release and not cleared in this class. WaitforMouseUp
	/// reads it to cut the target intro short.
	/// </summary>
	private bool MouseUp = false;
	
	/// <summary>
	/// True while the settings group is slid open. SettingHandle flips it and CancelHandle only
	/// acts while it is true.
	/// </summary>
	private bool setting = false;
	/// <summary>
	/// While an anger bar is being emptied after reaching full, its change handler ignores new
	/// values.
	/// </summary>
	private bool isGoodAngerFull = false;
	private bool isBadAngerFull = false;
	/// <summary>
	/// True from OnShowNoMatched until OnNoMatchedComplete. While it is set, restart and exit only
	/// record a flag instead of leaving the scene.
	/// </summary>
	private bool isInNoMatch = false;
	/// <summary>
	/// Shared lock for the music, sound, replay and exit buttons. Each of those handlers clears it,
	/// and only the music and sound handlers set it again after the cooldown.
	/// </summary>
	private bool canClickSettingButton = false;
	private bool _clickedRestart = false;
	private bool _clickedToMap = false;
	
	/// <summary>
	/// Blocks a second store request until the purchase callback runs.
	/// </summary>
	private bool canPurchase = true;
	
	#region 初始化相关
	
	/// <summary>
	/// State from the last OnUseHorizontalMagicStick call. DirectionChooseHandle passes it to
	/// UseItem once the player picks a direction.
	/// </summary>
	ItemStateDate _itemStateDate = new ItemStateDate();

	protected override void Awake() 
	{
		base.Awake();

		_collectComponentList = new List<CollectComponent>();
		_levelItemComponentList = new List<LevelItemComponent>();
		// Each marker is optional, and FindObjectByType runs again to take the transform only when
		// the first call found one.
		if(GameObjectUtil.FindObjectByType<BloodPos>() != null)
		{
			_bloodPos = GameObjectUtil.FindObjectByType<BloodPos>().transform;
		}
		if(GameObjectUtil.FindObjectByType<ScreenBottom>() != null)
		{
			_screenBottom = GameObjectUtil.FindObjectByType<ScreenBottom>().transform;
		}
		if(GameObjectUtil.FindObjectByType<CollectPos>() != null)
		{
			_collectPos = GameObjectUtil.FindObjectByType<CollectPos>().transform;
		}
		if(GameObjectUtil.FindObjectByType<CollectTilePos>() != null)
		{
			_collectTilePos = GameObjectUtil.FindObjectByType<CollectTilePos>().transform;
		}

		// FindGameObjectWithTag returns null when no object carries this tag. The scene therefore
		// needs a "ButtomCamera" object, or this line throws.
		_battleCamera = GameObject.FindGameObjectWithTag("ButtomCamera").GetComponent<Camera>();
		
		// The direction chooser and the mask stay hidden until a horizontal magic stick targets a
		// tile.
		WidgetEnable(_directionChooseTran, false);
		maskSprite.enabled = false;
	}
	
	protected override void EventButtonGroup (GameObject go)
	{
		// A null sender is dropped before any of the reference comparisons.
		if(go == null)
		{
			return;
		}
		// The checks run in order and the first match wins. A sender that matches no fixed button
		// falls through to the item list.
		if(_horizatolButton.gameObject == go || _verticalButton.gameObject == go)
		{
			DirectionChooseHandle(go);
		}
		else if(_musicButton.gameObject == go)
        {
            ToggleMusicHandle(go);
        }
		else if(_soundButton.gameObject == go)
		{
            ToggleSFXHandle(go);
		}
		else if(_replayButton.gameObject == go)
        {
            ReStartHandle(go);
        }
		else if(_exitButton.gameObject == go)
        {
            ToMapHandle(go);
        }
		else if(_settingButton.gameObject == go)
        {
            SettingHandle(go);
        }
		else if(_cancelButton.gameObject == go)
        {
            CancelHandle(go);
        }
        else
        {
            // Only objects registered by InitItem are treated as item uses. Any other sender does
            // nothing.
            foreach (var levelItemComponet in _levelItemComponentList)
            {
                if (levelItemComponet.gameObject == go)
                {
                    UseItemHandle(go);
                    break;
                }
            }
        }
	}

	#endregion 初始化相关
	
	#region Unity自带方法
	
	protected override void Start()
	{
		base.Start();

		// Registration with GuideManager waits one frame. isShow stays false until WaitforMouseUp
		// turns the guide on after the intro.
		ScheduledTaskManager.main.WaitForFrame(1).Then(() => 
        {
			if(ConditionConfig.Instance.hasColliderMask)
			{
				GuideManager.Instance().menuPanel = this;
				GuideManager.Instance().isShow = false;
			}
        });
		
        // The mute icons start from the current SoundManager state.
        _soundMute.enabled = SoundManager.IsSFXMuted();
        _musicMute.enabled = SoundManager.IsMusicMuted();
        
        canClickOrDrag = true;
        canClickSettingButton = true;
		settingButtonCoolDown = 0.3f;
		
		// Every button gets both click and drag listeners except the settings button, which gets
		// click only.
		UIEventListener.Get(_horizatolButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_horizatolButton.gameObject).onDrag += OnDragEvent;
		UIEventListener.Get(_verticalButton.gameObject).onClick += OnClickEvent;
		UIEventListener.Get(_verticalButton.gameObject).onDrag += OnDragEvent;
		
        UIEventListener.Get(_musicButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_musicButton.gameObject).onDrag += OnDragEvent;
		
        UIEventListener.Get(_soundButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_soundButton.gameObject).onDrag += OnDragEvent;
		
        UIEventListener.Get(_replayButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_replayButton.gameObject).onDrag += OnDragEvent;
		
        UIEventListener.Get(_exitButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_exitButton.gameObject).onDrag += OnDragEvent;
		
        UIEventListener.Get(_settingButton.gameObject).onClick += OnClickEvent;
        
        UIEventListener.Get(_cancelButton.gameObject).onClick += OnClickEvent;
        UIEventListener.Get(_cancelButton.gameObject).onDrag += OnDragEvent;
		
		// The popups start at near-zero scale, and the award popup is also disabled until
		// OnShowAwardTime.
		_noMatchTran.localScale = smallVec;
		_awardTran.localScale = smallVec;
		WidgetEnable(_awardTran, false);
        
        _scoreLabel.text = "0";
		
		// The level data is read after a 0.2 s wait, so the counters and targets appear after
		// Start has finished.
		ScheduledTaskManager.main.WaitFor(0.2f).Then(()=>
		                                             {
			WaitForSecond();
		});

		// ShowAim locks tile movement for the intro, so it must start before the player can act.
		ShowAim();
		SetMiddleGroupPos();
	}
	
	//设定_labelGroup位置
	private void SetMiddleGroupPos()
	{
		Vector3 goalPos = Vector3.zero;
		if(_screenBottom != null)
		{
			// With no ScreenBottom marker, goalPos stays zero and the label group sits at its
			// plain anchor point.
			goalPos = _battleCamera.WorldToScreenPoint(_screenBottom.position);
		}
		_labelGroup.GetComponent<UIAnchor>().pixelOffset.y = goalPos.y;
		
		Vector3 _bloodPos = Vector3.zero;
		if(this._bloodPos != null)
		{
			 _bloodPos = _battleCamera.WorldToScreenPoint(this._bloodPos.position);
		}
		_bloodGroup.GetComponent<UIAnchor>().pixelOffset.y = _bloodPos.y;
		
		
		Vector3 _topPos = Vector3.zero;
		Vector3 _bottomPos = Vector3.zero;
		if(_collectPos != null && _collectTilePos != null)
		{
			_topPos = _battleCamera.WorldToScreenPoint(_collectPos.position);
			// The top point comes from _battleCamera and the bottom point from Camera.main. Both
			// are screen pixels, so the two can be mixed.
			_bottomPos = Camera.main.WorldToScreenPoint(_collectTilePos.position);
			// Midpoint of the two screen heights. For example, a top at y 600 and a bottom at y
			// 200 give 200 + (600 - 200) / 2 = 400.
			_collectGroup.GetComponent<UIAnchor>().pixelOffset.y = _bottomPos.y + (_topPos.y - _bottomPos.y)/2;
		}
		else
		{
			// Without both collect markers, the collect group shares the label group's offset.
			_collectGroup.GetComponent<UIAnchor>().pixelOffset.y = goalPos.y;
		}
	}

	void Update()
	{
		// Latches the first release of the left mouse button or a touch. Later presses do not
		// change it.
		if(!MouseUp && Input.GetMouseButtonUp(0))
		{
			MouseUp = true;
		}
	}
	#endregion Unity自带方法
	
	#region 游戏信息相关
	/// <summary>
	/// Intro for the level target. After 0.8 s the aim group animates in by +1550 over 0.6 s. After
	/// another 0.8 s, WaitforMouseUp starts with a 0.5 s budget.
	/// </summary>
	private void ShowAim()
	{
		if(TileGameManager.Instance.gameStateEnum != GameStateEnum.CantMoveTiles)
		{
			// Tiles stay locked until WaitforMouseUp sets the state back to None.
			TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
		}
		
		ScheduledTaskManager.main.WaitFor(0.8f).Then(()=>
		{
			CurveInfo _info;
			float time = 0.5f;
			
			_info = new CurveInfo();
			_info.tranObj = _aimGroup;
			_info.delayObj = 0f;
			_info.timeObj = 0.6f;
			AimGroupAnimation(_info, 1550f);
			
			ScheduledTaskManager.main.WaitFor(0.8f).Then(()=>
			{
				WaitforMouseUp(time, _info);
			});
		});
	}
	
	/// <summary>
	/// Polls once per frame, subtracting Time.deltaTime from the time passed in and calling itself
	/// again. At 60 fps the 0.5 s budget lasts about 30 frames. Because MouseUp latches any release
	/// since Start, an earlier tap sends the aim group out at once.
	/// </summary>
	private void WaitforMouseUp(float time, CurveInfo _info)
	{
		if(MouseUp)
		{
			time = 0;
		}
		if(time > 0)
		{
			ScheduledTaskManager.main.WaitForFrame(1).Then(()=> 
			{
				time -=  Time.deltaTime;
				WaitforMouseUp(time, _info);
			});
		}
		else
		{
			// Reverses the intro with -1550. After 0.4 s it unlocks the tiles, or, for guided
			// levels, relocks them and hands over to the guide.
			AimGroupAnimation(_info, -1550f);
			ScheduledTaskManager.main.WaitFor(0.4f).Then(()=>
			{
				TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
				if(ConditionConfig.Instance.hasColliderMask)
				{
					TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
					// Guided levels wait a further 0.4 s, then show the guide and the skip button,
					// go to guide step 1 and only then unlock the tiles.
					ScheduledTaskManager.main.WaitFor(0.4f).Then(()=> 
                    {
                    	GuideManager.Instance().isShow = true;
						_skipButton.gameObject.SetActive(true);
						// The skip button gets its click handler here, each time this path runs.
						UIEventListener.Get(_skipButton.gameObject).onClick += (obj)=>
						{
							GuideManager.Instance().SkipGuid();
						};
						GuideManager.Instance().GoToStep(1);
						TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
                   });
				}
			});
		}
	}
	
	/// <summary>
	/// Builds the level-specific HUD once the level data exists. If TileGameManager has no level
	/// data, nothing is set up.
	/// </summary>
	private void WaitForSecond()
	{
		_levelInfoData = TileGameManager.Instance.levelInfoData;
		if(_levelInfoData != null)
		{
			SetStarProcess(_levelInfoData.starStage);
			TargetShow(_levelInfoData);
			InitItem();
			
			
			// For timed levels the limit is the Timed condition value, and for move levels it is
			// the Moves condition value. A value of zero or less leaves the counter labels
			// untouched.
			if(_levelInfoData.countType == CountEnum.Times)
			{
				typeCount = _levelInfoData.GetValueByConditionEnum(ConditionEnum.Timed);
				if(typeCount > 0)
				{
					typeLeft = typeCount;
					_typeCountLabel.text = typeLeft.ToString();
					_typeLabel.text = Language.Get("MenuPanel.Label.timed");
					// The collect wording is used when ice or stone must be cleared, or when any
					// target is Collect or Special. Otherwise the score wording is used.
					if(ConditionConfig.Instance.collectIce ||
					   ConditionConfig.Instance.collectStone)
					{
						_aimLabel.text = Language.Get("LevelInfoPanel.Label.TimedCollectTarget");
					}
					else
					{
						// loopFlag stays true only when no Collect or Special target is found.
						bool loopFlag = true;
						foreach(var condition in _levelInfoData.levelTarget)
						{
							if(condition.Key == ConditionEnum.Collect || 
							   condition.Key == ConditionEnum.Special )
							{
								_aimLabel.text = Language.Get("LevelInfoPanel.Label.TimedCollectTarget");
								loopFlag = false;
								break;
							}
						}
						if(loopFlag)
						{
							_aimLabel.text = Language.Get("LevelInfoPanel.Label.TimedScoreTarget");
							// Only the timed score-target label is moved to this fixed position.
							_aimLabel.transform.localPosition = new Vector3(0, 12.14f, 0);
						}
					}
				}
			}
			else if(_levelInfoData.countType == CountEnum.Moves)
			{
				typeCount = _levelInfoData.GetValueByConditionEnum(ConditionEnum.Moves);
				if(typeCount > 0)
				{
					typeLeft = typeCount;
					_typeCountLabel.text = typeCount.ToString();
					_typeLabel.text = Language.Get("MenuPanel.Label.moves");
					if(ConditionConfig.Instance.collectIce ||
					   ConditionConfig.Instance.collectStone)
					{
						_aimLabel.text = Language.Get("LevelInfoPanel.Label.MovesCollectTarget");
					}
					else
					{
						bool loopFlag = true;
						foreach(var condition in _levelInfoData.levelTarget)
						{
							if(condition.Key == ConditionEnum.Collect || 
							   condition.Key == ConditionEnum.Special)
							{
								_aimLabel.text = Language.Get("LevelInfoPanel.Label.MovesCollectTarget");
								loopFlag = false;
								break;
							}
						}
						if(loopFlag)
						{
							_aimLabel.text = Language.Get("LevelInfoPanel.Label.MovesScoreTarget");
						}
					}
				}
			}
			
			// This check runs after the count branches, so in battle levels its aim text replaces
			// theirs. The score progress bar is reparented under _topCenter and its local
			// transform is reset.
			if(_levelInfoData.levelType == LevelEnum.Battle)
			{
				
				_scoreProcessComponent.transform.parent = _topCenter;
				_scoreProcessComponent.transform.localPosition = Vector3.zero;
				_scoreProcessComponent.transform.localEulerAngles = Vector3.zero;
				_scoreProcessComponent.transform.localScale = Vector3.one;
				
				_aimLabel.text = Language.Get("LevelInfoPanel.Label.FirstBeatEnemyTarget");

				WidgetEnable(_hamsterTool.transform, true);
				WidgetEnable(_enemyTool.transform, true);
				WidgetEnable(_hamsterAngryTool.transform, true);
				WidgetEnable(_enemyAngryTool.transform, true);

				// The anger icons come from the level's princess and witch element lists.
				CreateHeroAngerCollect(_levelInfoData.princessElements);
				CreateEnemyAngerCollect(_levelInfoData.witchElements);
			}
			else if(_levelInfoData.levelType == LevelEnum.NoBattle)
			{
				WidgetEnable(_hamsterTool.transform, false);
				WidgetEnable(_enemyTool.transform, false);
				WidgetEnable(_hamsterAngryTool.transform, false);
				WidgetEnable(_enemyAngryTool.transform, false);
			}
		}
	}	
	
	/// <summary>
	/// Each call adds one subscription per event. Close and OnDestroy remove the same nine
	/// handlers.
	/// </summary>
	public override void Open (WindowInfo info)
	{
		base.Open (info);

		TileGameManager.Instance.OnConditionChangeEvent += OnConditionChange;
		TileGameManager.Instance.OnIceChangeEvent += OnIceChange;
		TileGameManager.Instance.OnStoneChangeEvent += OnStoneChange;
		TileGameManager.Instance.OnCollectionChangeEvent += OnCollectionChange;
		TileGameManager.Instance.OnShowNoMatchedEvent += OnShowNoMatched;
		TileGameManager.Instance.OnNoMatchedCompleteEvent += OnNoMatchedComplete;
		TileGameManager.Instance.OnShowAwardTimeEvent += OnShowAwardTime;
		TileGameManager.Instance.OnTimeChangedEvent += OnTimeChanged;
		TileGameManager.Instance.OnLeftCountEvent += OnLeftCount;
	}
	
	/// <summary>
	/// Builds target icons in this order: ice, then stone, then each Collect or Special target
	/// parsed from its string. Clearing the list drops only the references, so the handlers follow
	/// only counters made from here on.
	/// </summary>
	private void TargetShow(LevelInfoData data)
	{
		_collectComponentList.Clear();
		bool _justOnce = false;
		if(ConditionConfig.Instance.collectIce)
		{
			_justOnce = true;
			// The blocker counters start from the current ice and stone counts on the board.
			int _iceCount = TileGameManager.Instance.GetIceCount();
			CreateBlockerCollect(_iceCount, BlockerTypeEnum.Ice);
		}
		if(ConditionConfig.Instance.collectStone)
		{
			_justOnce = true;
			int _stoneCount = TileGameManager.Instance.GetStoneCount();
			CreateBlockerCollect(_stoneCount, BlockerTypeEnum.Stone);
		}
		foreach(var condition in data.levelTarget)
        {
			if(condition.Key == ConditionEnum.Collect || condition.Key == ConditionEnum.Special)
            {
				_justOnce = true;
				List<ItemCollectModel> _itemCollectModelList = TileStringToCollectList(condition.Value);
				CreateCollect(_itemCollectModelList);
			}
		}
	}
	
	/// <summary>
	/// Adds a meteor icon to the aim grid only and moves the aim label to make room. The icon is
	/// not added to _collectComponentList, so no event handler updates it.
	/// </summary>
	private void CreateMeteor()
	{
		_aimLabel.ENFontSize = 28;
		_aimLabel.ZHFontSize = 24;
		_aimLabel.SetText(_aimLabel.textMeshPro.text);
		
		 _aimLabel.transform.localPosition = new Vector3(-61.9f, 7f, 0f);
		_aimLabel.textMeshPro.lineLength = 350f;
		
		_aimGrid.transform.localPosition = new Vector3(182f, 9.4f, 0f);
		var collectClipTran = GameObjectUtil.LoadGameObject("Component/CollectComponent");
		CollectComponent _collectComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<CollectComponent>();
		_collectComponent.transform.parent = _aimGrid.transform;
		_collectComponent.transform.localScale = Vector3.one;
		_collectComponent.name = "MeteorComponent";
		_collectComponent.UpdateSprite(ItemTypeEnum.Meteor);
		_collectComponent.SetSpriteDepth(14);
		_collectComponent.LabelEnabled(false);
		_collectComponent.OnlyShowSprite(false);
		_aimGrid.Reposition();
	}
	
	//创建屏障收集物品
	private void CreateBlockerCollect(int count, BlockerTypeEnum _enum)
	{
		if(count <= 0)
		{
			return;
		}
		
		var collectClipTran = GameObjectUtil.LoadGameObject("Component/CollectComponent");
		CollectComponent _collectComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<CollectComponent>();
		// Both instances come from the same prefab. The collect one shows the count at size 50,
		// and the aim one hides its label and draws at size 60, depth 14.
		CollectComponent _aimComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<CollectComponent>();
		_collectComponent.transform.parent = _collectGrid.transform;
		_collectComponent.transform.localScale = Vector3.one;
		_aimComponent.transform.parent = _aimGrid.transform;
		_aimComponent.transform.localScale = Vector3.one;
		
		if(_enum == BlockerTypeEnum.Ice)
		{
			_collectComponent.name = "IceComponent";
			_collectComponent.UpdateSprite(ItemTypeEnum.Ice);
			_aimComponent.name = "IceComponent";
			_aimComponent.UpdateSprite(ItemTypeEnum.Ice);
		}
		if(_enum == BlockerTypeEnum.Stone)
		{
			_collectComponent.name ="StoneComponent";
			_collectComponent.UpdateSprite(ItemTypeEnum.Stone);
			_aimComponent.name ="StoneComponent";
			_aimComponent.UpdateSprite(ItemTypeEnum.Stone);
		}
		_aimComponent.SetSize(60);
		_aimComponent.SetSpriteDepth(14);
		_aimComponent.LabelEnabled(false);
		_collectComponent.SetCount(count);
		_collectComponent.SetSize(50);
		_collectComponent.OnlyShowSprite(false);
		_aimComponent.OnlyShowSprite(false);
		// Only the collect-grid counter is tracked, so OnIceChange and OnStoneChange update that
		// one and not the aim icon.
		_collectComponentList.Add(_collectComponent);
		_collectGrid.Reposition();
		_aimGrid.Reposition();
	}
	//创建收集物品
	private void CreateCollect(List<ItemCollectModel> list)
	{
		if(list == null || list.Count <= 0)
		{
			return;
		}
		var collectClipTran = GameObjectUtil.LoadGameObject("Component/CollectComponent");
		for(int i = 0; i < list.Count; i++)
		{
			CollectComponent _collectComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<CollectComponent>();
			_collectComponent.name = "Component-" + i;
			CollectComponent _aimComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<CollectComponent>();
			_aimComponent.name = "Component-" + i;
			_collectComponent.transform.parent = _collectGrid.transform;
			_collectComponent.transform.localScale = Vector3.one;
			_collectComponent.UpdateSprite(list[i].itemType);
			_aimComponent.transform.parent = _aimGrid.transform;
			_aimComponent.transform.localScale = Vector3.one;
			_aimComponent.UpdateSprite(list[i].itemType);
			
			_collectComponent.SetCount(list[i].itemCount);
			_collectComponent.SetSize(50);
			_aimComponent.LabelEnabled(false);
			_aimComponent.SetSpriteDepth(14);
			_aimComponent.SetSize(60);
			_collectComponent.OnlyShowSprite(false);
			_aimComponent.OnlyShowSprite(false);
			_collectComponentList.Add(_collectComponent);
		}
		// The grids are laid out once after all children are added.
		_aimGrid.Reposition();
		_collectGrid.Reposition();
	}
	
	//创建敬爱的公主发怒特效
	private void CreateHeroAngerCollect(List<ItemTypeEnum> list)
	{
		if(list == null || list.Count <= 0)
        {
            return;
        }
        var collectClipTran = GameObjectUtil.LoadGameObject("Component/CollectComponent");
		for (int i=0; i<list.Count; i++)
        {
            CollectComponent _collectComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<CollectComponent>();
            _collectComponent.name = "Component-" + i;
            _collectComponent.transform.parent = _heroCollectGrid.transform;
            _collectComponent.transform.localScale = Vector3.one;
            _collectComponent.UpdateSprite(list[i]);
            _collectComponent.OnlyShowSprite(true);
            _collectComponent.SetCollectSize(40);
        }
        _heroCollectGrid.Reposition();
    }
    
    //创建邪恶的女巫发怒特效
    private void CreateEnemyAngerCollect(List<ItemTypeEnum> list)
    {
        if(list == null || list.Count <= 0)
        {
            return;
        }
        var collectClipTran = GameObjectUtil.LoadGameObject("Component/CollectComponent");
        for (int i = 0; i < list.Count; i++)
        {
            CollectComponent _collectComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<CollectComponent>();
            _collectComponent.name = "Component-" + i;
            _collectComponent.transform.parent = _enemyCollectGrid.transform;
            _collectComponent.transform.localScale = Vector3.one;
            _collectComponent.UpdateSprite(list[i]);
            _collectComponent.OnlyShowSprite(true);
            _collectComponent.SetCollectSize(40);
        }
        _enemyCollectGrid.Reposition();
    }
    
    /// <summary>
    /// Takes each star tier's score and passes all three to the progress bar. A missing tier stays
    /// 0, and when a tier appears twice the later entry wins. For example, stages {OneStar 1000,
    /// ThreeStar 5000} give SetStarPos(1000, 0, 5000).
    /// </summary>
    private void SetStarProcess(List<StarStageModel> _starStage)
	{
		if(_starStage == null || _starStage.Count <= 0)
		{
			return;
		}
		int _oneScore = 0;
		int _twoScore = 0;
		int _threeScore = 0;
		for(int i=0; i<_starStage.Count;i++)
		{
			if(_starStage[i].starType == StarStageEnum.OneStar)
			{
				_oneScore = _starStage[i].starScore;
			}
			else if(_starStage[i].starType == StarStageEnum.TwoStar)
			{
				_twoScore = _starStage[i].starScore;
			}
			else if(_starStage[i].starType == StarStageEnum.ThreeStar)
			{
				_threeScore = _starStage[i].starScore;
			}
		}
		_scoreProcessComponent.SetStarPos(_oneScore, _twoScore, _threeScore);
	}
	
	/// <summary>
	/// Builds the booster buttons. Item ID 9 is added only when the level is neither a battle nor
	/// timed, and IDs 4, 5, 7 and 8 are always added, so four or five buttons appear.
	/// </summary>
	private void InitItem()
	{
		var _initList = new List<int>();
		if (_levelInfoData.levelType != LevelEnum.Battle && _levelInfoData.countType != CountEnum.Times)
		{
			_initList.Add(9);
		}
		
		_initList.Add(4);
		_initList.Add(5);
		_initList.Add(7);
		_initList.Add(8);
		
		if(_initList == null && _initList.Count <= 0)
		{
			return;
		}

		// Only store entries of type "gamelevel" are considered for paid items. The list stays
		// empty until the item system has its coin config.
		List<CoinProperty> existCoinList = new List<CoinProperty>();
		if(GameManager.Instance().ItemSystem.HasGetCoinConfig())
		{
			List<CoinProperty> coinList = GameManager.Instance().ItemSystem.GetCoinPropertyList();
			foreach(var coin in coinList)
			{
				if(coin.type == "gamelevel")
				{
					existCoinList.Add(coin);
				}
			}
		}

		var collectClipTran = GameObjectUtil.LoadGameObject("Component/LevelItemComponentSmall");
		for(int i = 0; i < _initList.Count; i++)
		{
			LevelItemComponent _levelItemComponent = GameObjectUtil.InstantiateObject(collectClipTran).GetComponent<LevelItemComponent>();
			_levelItemComponent.name = "LevelItemComponent-" + i;
			
			// The forbid overlay starts hidden on every button.
			_levelItemComponent.forbit.enabled = false;
			
			_levelItemComponent.transform.parent = _itemParent.transform;
			_levelItemComponent.transform.localScale = Vector3.one;
			_levelItemComponent.transform.localPosition = Vector3.zero;
			ItemType _itemType = GameManager.Instance().ItemSystem.GetItemTypeByID(_initList[i]);
			ItemProperty _itemData = GameManager.Instance().ItemSystem.GetItemPropertyByType(_itemType);
			_levelItemComponent.UpdateComponent(_itemData);

			// A button gets the store entry whose p_id parses to its item ID. If several match,
			// the last one wins. A p_id that fails to parse becomes 0, which matches none of these
			// IDs.
			if(existCoinList != null && existCoinList.Count > 0)
			{
				foreach(var existCoinData in existCoinList)
				{
					int _P_ID = 0;
					int.TryParse(existCoinData.p_id, out _P_ID);
					if(_P_ID == _initList[i])
					{
						_levelItemComponent.coinData = existCoinData;
					}
				}
			}

			// Item buttons use the same click path as the fixed buttons, and EventButtonGroup
			// recognises them through _levelItemComponentList.
			UIEventListener.Get(_levelItemComponent.gameObject).onClick += OnClickEvent;
			UIEventListener.Get(_levelItemComponent.gameObject).onDrag += OnDragEvent;
			
			_levelItemComponentList.Add(_levelItemComponent);
		}
		_itemParent.Reposition();
	}
	#endregion 游戏信息相关
	#region 游戏信息变化
	//发怒值变化
	private void OnGoodGuyAngerChanged(int _value)
	{
		// Changes that arrive while the bar is being reset after a full charge are dropped.
		if(isGoodAngerFull)
        {
            return;
        }
		_hamsterAngryTool.AddToCurrentValueDir(_value, 21, 40);
	}
	
	//敬爱的公主暴走
	private void OnGoodGuyAngerFull()
	{
		// After 1 s the bar is cleared. Once the duration returned by ClearAngerInfo has passed,
		// the bar is refilled from the current princess collection count and changes are accepted
		// again.
		isGoodAngerFull = true;
        //动画
        ScheduledTaskManager.main.WaitFor(1).Then(()=>
		{
			float timeOut = _hamsterAngryTool.ClearAngerInfo();
            ScheduledTaskManager.main.WaitFor(timeOut).Then(()=>
			{
                _hamsterAngryTool.AddToCurrentValueDir(TileGameManager.Instance.princessCollectionCount, 21, 20);
                isGoodAngerFull = false;
			});
		});
	}
	
	//发怒值变化
	private void OnBadGuyAngerChanged(int _value)
	{
		// Changes that arrive while the witch bar is being reset are dropped.
		if(isBadAngerFull)
        {
            return;
        }
		_enemyAngryTool.AddToCurrentValueDir(_value, 21, 40);
	}
	
	//邪恶的女巫暴走
	private void OnBadGuyAngerFull()
	{
		// Like the princess version, but the clear starts at once with no 1 s delay, and the
		// refill uses the witch collection count.
		isBadAngerFull = true;
		float timeOut = _enemyAngryTool.ClearAngerInfo();
        ScheduledTaskManager.main.WaitFor(timeOut).Then(()=>
		{
			_enemyAngryTool.AddToCurrentValueDir(TileGameManager.Instance.witchCollectionCount, 21, 20);
            isBadAngerFull = false;
		});
	}

	/// <summary>
	/// time is the elapsed amount. For example, a limit of 60 with time 52 leaves 8, which also
	/// plays the warning sound, because any remainder of 10 or less triggers it on each call.
	/// </summary>
	private void OnTimeChanged(int time)
	{
		typeLeft = typeCount - time;
		if(typeLeft <= 0)
		{
			typeLeft = 0;
		}
		if(typeLeft <= 10)
		{
			SoundManager.PlaySFX(SoundManager.LoadFromGroup("Time"));
		}
		_typeCountLabel.text = typeLeft.ToString();
		_typeLabel.text = Language.Get("MenuPanel.Label.timed");
	}

	/// <summary>
	/// The move counter changes only while the game is not over, but the score and the progress bar
	/// update on every call.
	/// </summary>
	private void OnConditionChange(WinConditionData condition)
	{
		if(!ConditionManager.Instance.isGameOver)
		{
			if(_levelInfoData.countType == CountEnum.Moves)
			{
				// For example, a limit of 20 with condition.moves at 23 gives -3, which is shown
				// as 0.
				typeLeft = typeCount - condition.moves;
				if(typeLeft <= 0)
				{
					typeLeft = 0;
				}

				_typeCountLabel.text = typeLeft.ToString();
				_typeLabel.text = Language.Get("MenuPanel.Label.moves");
			}
		}
		score = condition.scores;
		_scoreLabel.text = score.ToString();
		
		_scoreProcessComponent.UpdateScoreProcess(score);
		// A new move count in a battle level counts as one step toward the enemy's next fight.
		if(_levelInfoData.levelType == LevelEnum.Battle && currentMoves != condition.moves)
		{
			currentMoves = condition.moves;

			if(enemyFightCount > 0)
			{
				enemyFightCount--;
			}
		}
	}

	/// <summary>
	/// Shows the count exactly as sent and leaves typeLeft unchanged. A later language switch
	/// therefore redraws the counter from typeLeft.
	/// </summary>
	private void OnLeftCount(int count)
	{
		if(_levelInfoData.countType == CountEnum.Moves)
		{
			_typeCountLabel.text = count.ToString();
			_typeLabel.text = Language.Get("MenuPanel.Label.moves");
		}
		else if(_levelInfoData.countType == CountEnum.Times)
		{
			_typeCountLabel.text = count.ToString();
			_typeLabel.text = Language.Get("MenuPanel.Label.timed");
		}
	}

	/// <summary>
	/// Parses "type/count" pairs separated by ';'. For example, "3/10;5/4" gives two models: type 3
	/// with count 10, and type 5 with count 4. An empty string gives an empty list. A null string,
	/// an empty part or a part without '/' throws.
	/// </summary>
	private List<ItemCollectModel> TileStringToCollectList(string _str)
	{
		List<ItemCollectModel> _list = new List<ItemCollectModel>();
		
		if (_str == string.Empty)
		{
			return _list;
		}
		
		string[] configSplits = _str.Split(';');
		
		for (var i = 0; i < configSplits.Length; i++)
		{
			string[] _carrotStr = configSplits[i].Split('/');
			ItemCollectModel _itemModel = new ItemCollectModel();
			_itemModel.itemType = (ItemTypeEnum)(int.Parse(_carrotStr[0]));
			_itemModel.itemCount = int.Parse(_carrotStr[1]);
			_list.Add(_itemModel);
		}
		return _list;
	}

	/// <summary>
	/// Matches each tracked counter against each reported model by item type. If the list holds one
	/// type twice, the last value wins. Ice and stone counters are skipped because their own events
	/// update them.
	/// </summary>
	private void OnCollectionChange(List<ItemCollectModel> collectList)
	{
		for (int i=0; i<_collectComponentList.Count; i++)
		{
			for (int j=0; j<collectList.Count; j++)
			{
				if(_collectComponentList[i].typeEnum == collectList[j].itemType && _collectComponentList[i].typeEnum != ItemTypeEnum.Ice && _collectComponentList[i].typeEnum!=ItemTypeEnum.Stone)
				{
					_collectComponentList[i].UpdateCount(collectList[j].itemCount);					
				}
			}
		}
	}

	/// <summary>
	/// Every tracked ice counter gets the new board count.
	/// </summary>
	private void OnIceChange(int count)
	{
		for (int i=0; i<_collectComponentList.Count; i++)
		{
			if(_collectComponentList[i].typeEnum == ItemTypeEnum.Ice)
			{
				_collectComponentList[i].UpdateCount(count);	
			}			
		}
	}

	private void OnStoneChange(int count)
	{
		for (int i=0; i<_collectComponentList.Count; i++)
		{
			if(_collectComponentList[i].typeEnum == ItemTypeEnum.Stone)
			{
				_collectComponentList[i].UpdateCount(count);					
			}		
		}
	}

	/// <summary>
	/// The award popup grows with curve03 over 0.3 s. At 1.3 s it shrinks with curve04 over 0.2 s,
	/// and at 1.5 s, as that shrink ends, it is disabled.
	/// </summary>
	private void OnShowAwardTime()
	{
		SoundManager.PlaySFX(SoundManager.LoadFromGroup("AwardTime"));
		WidgetEnable(_awardTran, true);
		CurveInfo _info;
		_info = new CurveInfo();
		_info.tranObj = _awardTran;
		_info.curveObj = CurveLibrary.Instance.curve03;
		_info.timeObj = 0.3f;
		PlayCurveByScale(_info);
		
		ScheduledTaskManager.main.WaitFor(1.3f).Then(()=>
		{
			CurveInfo _info2;
			_info2 = new CurveInfo();
			_info2.tranObj = _awardTran;
			_info2.curveObj = CurveLibrary.Instance.curve04;
			_info2.timeObj = 0.2f;
			PlayCurveByScale(_info2);
		});
		
		ScheduledTaskManager.main.WaitFor(1.5f).Then(()=>
		{
			if(_awardTran != null)
			{
				WidgetEnable(_awardTran, false);
			}
		});
	}

	/// <summary>
	/// Same popup timing as the award. At 1.3 s it also asks TileGameManager to reshuffle the
	/// tiles, which leads to OnNoMatchedComplete.
	/// </summary>
	private void OnShowNoMatched()
	{
		isInNoMatch = true;
		WidgetEnable(_noMatchTran, true);
		
		CurveInfo _info;
		_info = new CurveInfo();
		_info.tranObj = _noMatchTran;
		_info.curveObj = CurveLibrary.Instance.curve03;
		_info.timeObj = 0.3f;
		PlayCurveByScale(_info);
		
		ScheduledTaskManager.main.WaitFor(1.3f).Then(()=>
		{
			CurveInfo _info2;
			_info2 = new CurveInfo();
			_info2.tranObj = _noMatchTran;
			_info2.curveObj = CurveLibrary.Instance.curve04;
			_info2.timeObj = 0.2f;
			if(_noMatchTran != null)
			{
				PlayCurveByScale(_info2);
			}
			// The reshuffle is requested even if the popup transform is gone. Only the shrink
			// curve depends on it.
			TileGameManager.Instance.SwitchAllTilesMatched();
		});
		
		ScheduledTaskManager.main.WaitFor(1.5f).Then(()=>
		{
			if(_noMatchTran != null)
			{
				WidgetEnable(_noMatchTran, false);
			}
		});
	}

	/// <summary>
	/// Clears isInNoMatch and carries out a restart or exit clicked during the reshuffle. Both load
	/// "UITest". The isNewStart or isBackFromGame flag set on TileGameManager tells the two apart.
	/// </summary>
	private void OnNoMatchedComplete()
	{
		Debug.Log("OnNoMatchedComplete!!");
		isInNoMatch = false;
		if(_clickedRestart)
		{
			ScheduledTaskManager.main.StopAllTaskQueues();
			TileGameManager.Instance.isNewStart = true;
			ConditionManager.Instance.Reset();
			DoesNotStart();
			if(_noMatchTran != null && LeanTween.isTweening(_noMatchTran.gameObject))
			{
				CancelPlayLeanTween(_noMatchTran.gameObject);
			}
			Loader.LoadScene("UITest");
			return;
		}
		else if(_clickedToMap)
		{
			ScheduledTaskManager.main.StopAllTaskQueues();
			TileGameManager.Instance.isBackFromGame = true;
			ConditionManager.Instance.Reset();
			DoesNotStart();
			if(_noMatchTran != null && LeanTween.isTweening(_noMatchTran.gameObject))
			{
				CancelPlayLeanTween(_noMatchTran.gameObject);
			}
			Loader.LoadScene("UITest");
			return;
		}
		
		// The flags are reset here only when neither was set, because both other branches return
		// after loading the scene.
		_clickedRestart = false;
		_clickedToMap = false;
	}
	#endregion 游戏信息变化
	
	#region 设置
	
	/// <summary>
	/// Toggles between Chinese and English, and any other current language switches to Chinese. It
	/// then relocalises every label in the scene and redraws the counter and the score from
	/// typeLeft and score.
	/// </summary>
	protected override void ChangeLanguageHandle(GameObject go)
    {
    	SoundManager.PlaySFX( SoundManager.LoadFromGroup("Button") );
		
		if(Language.CurrentLanguage() == LanguageCode.ZH)
		{
			Language.SwitchLanguage(LanguageCode.EN);
		}
		else
		{
			Language.SwitchLanguage(LanguageCode.ZH);
		}
		
		var allNGUILocalizeM2H = GameObjectUtil.FindObjectsByType<NGUILocalizeM2H>();
		var allNGUILocalizeUILabel = GameObjectUtil.FindObjectsByType<NGUILocalizeUILabel>();
		
		foreach (var item in allNGUILocalizeUILabel)
		{
			item.ChangeLanguage();
		}
		
		foreach (var item in allNGUILocalizeM2H)
		{
			item.Localize();
		}
		if(_levelInfoData.countType == CountEnum.Times)
        {
			_typeCountLabel.text = typeLeft.ToString();
			_typeLabel.text = Language.Get("MenuPanel.Label.timed");
        }
		else if(_levelInfoData.countType == CountEnum.Moves)
        {
			_typeCountLabel.text = typeLeft.ToString();
			_typeLabel.text = Language.Get("MenuPanel.Label.moves");
        }
        _scoreLabel.text = score.ToString();
    }
	
	/// <summary>
	/// Closes the settings group when it is open by calling SettingHandle with no sender.
	/// SettingHandle does not read its sender.
	/// </summary>
	private void CancelHandle(GameObject go)
	{
		SoundManager.PlaySFX( SoundManager.LoadFromGroup("Button") );
		if(setting)
		{
			SettingHandle(null);
		}
	}
	
	/// <summary>
	/// Ignored after game over, while tiles are locked, or while a previous slide is still running.
	/// canClickOrDrag stays false until OpenSettingCollider runs at the end of the slide.
	/// </summary>
	private void SettingHandle(GameObject go)
    {     	
    	if(ConditionManager.Instance.isGameOver || TileGameManager.Instance.gameStateEnum == GameStateEnum.CantMoveTiles)
        {
            return;
        }
		if(!canClickOrDrag)
		{
			return;
		}
		canClickOrDrag = false;
    	SoundManager.PlaySFX( SoundManager.LoadFromGroup("Button") );
		
		CurveInfo _info;
		_info = new CurveInfo();
		_info.tranObj = _settingGroup;
		_info.delayObj = 0.1f;
		_info.timeObj = 0.4f;
    	// Closing slides the group by -1070 and disables both colliders. Opening slides it by
    	// +1070 and disables only the settings button, whose collider OpenSettingCollider
    	// re-enables.
    	if(setting)
    	{
    		setting = false;
    		_settingButtonSprite.spriteName = "Pic_126";
    		ColliderEnable(_cancelButton, false);
			ColliderEnable(_settingButton, false);
		
			SettingAnimation(_info, -1070f);
    	}
    	else
    	{
    		setting = true;
    		_settingButtonSprite.spriteName = "Pic_126";
			ColliderEnable(_settingButton, false);
			SettingAnimation(_info, 1070f);
    	}
    }
    
    /// <summary>
    /// Tween completion callback. The cancel button comes back only when the group is now open.
    /// </summary>
    private void OpenSettingCollider()
    {
    	ColliderEnable(_settingButton, true);
    	if(setting)
    	{
    		ColliderEnable(_cancelButton, true);
    	}
    	canClickOrDrag = true;
    }
    
    /// <summary>
    /// Tweens the widget's top anchor from its current absolute value by b. For example, -1000 with
    /// b = 1070 ends at 70. UpdateTopValueByAnchor finds the widget through the "tranObj" argument,
    /// and completion calls OpenSettingCollider.
    /// </summary>
    protected void SettingAnimation(CurveInfo _info, float b)
    {
    	Hashtable optionalArgs = new Hashtable();
		optionalArgs.Add("tranObj", _info.tranObj);
		float _startValue = _info.tranObj.GetComponent<UIWidget>().topAnchor.absolute;
		LeanTween.value( _info.tranObj.gameObject, UpdateTopValueByAnchor, _startValue, _startValue + b, _info.timeObj).setOnUpdateParam(optionalArgs).setEase(LeanTweenType.easeInOutCirc).setDelay(_info.delayObj).setOnComplete(OpenSettingCollider);
	}
    
    private void ToggleMusicHandle(GameObject go)
    {
        if (!canClickSettingButton)
        {
            return;
        }
        
        canClickSettingButton = false;
        
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        
        // The icon follows the muted state returned by MuteMusic, and the saved setting stores the
        // opposite of IsMusicMuted.
        _musicMute.enabled = SoundManager.MuteMusic();
        
        var playerSetting = GameManager.Instance().GetPlayerSetting();
		playerSetting.musicEnable = !SoundManager.IsMusicMuted();
		GameManager.Instance().SavePlayerSetting(playerSetting);
        
        // Other setting buttons are unlocked after the cooldown.
        ScheduledTaskManager.main.WaitFor(settingButtonCoolDown).Then(() => {
            canClickSettingButton = true;
        });
    }
    
    private void ToggleSFXHandle(GameObject go)
    {
        if (!canClickSettingButton)
        {
            return;
        }
        
        canClickSettingButton = false;
        
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        
        // Same flow as the music toggle, applied to sound effects and soundEnable.
        _soundMute.enabled = SoundManager.MuteSFX();
        
        var playerSetting = GameManager.Instance().GetPlayerSetting();
		playerSetting.soundEnable = !SoundManager.IsSFXMuted();
		GameManager.Instance().SavePlayerSetting(playerSetting);
        
        ScheduledTaskManager.main.WaitFor(settingButtonCoolDown).Then(() => {
            canClickSettingButton = true;
        });
    }
    
    /// <summary>
    /// During a reshuffle only the restart flag is set, and OnNoMatchedComplete does the restart.
    /// Otherwise it stops all scheduled tasks, marks a new start, resets conditions, refunds
    /// through DoesNotStart, stops the award tween and loads "UITest".
    /// </summary>
    private void ReStartHandle(GameObject go)
    {
        if (!canClickSettingButton)
        {
            return;
        }
        
        canClickSettingButton = false;

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
		if(isInNoMatch)
		{
			// The latest of restart and exit wins, so setting one flag clears the other.
			_clickedToMap = false;
			_clickedRestart = true;
		}
		else
		{
			ScheduledTaskManager.main.StopAllTaskQueues();
			TileGameManager.Instance.isNewStart = true;
			ConditionManager.Instance.Reset();
			DoesNotStart();
			if(_awardTran != null && LeanTween.isTweening(_awardTran.gameObject))
			{
				CancelPlayLeanTween(_awardTran.gameObject);
			}
			Loader.LoadScene("UITest");
		}
    }
    
    private void ToMapHandle(GameObject go)
    {
        if (!canClickSettingButton)
        {
            return;
        }
        
        canClickSettingButton = false;

		SoundManager.PlaySFX(SoundManager.LoadFromGroup("Button"));
        
        OnEscapeToMap();
    }

    /// <summary>
    /// Mirrors the restart path, but sets isBackFromGame instead of isNewStart, or sets
    /// _clickedToMap during a reshuffle.
    /// </summary>
    private void OnEscapeToMap()
    {
		if(isInNoMatch)
		{
			_clickedRestart = false;
			_clickedToMap = true;
		}
		else
		{
			ScheduledTaskManager.main.StopAllTaskQueues();
			TileGameManager.Instance.isBackFromGame = true;
			ConditionManager.Instance.Reset();
			DoesNotStart();
			if(_awardTran != null && LeanTween.isTweening(_awardTran.gameObject))
			{
				CancelPlayLeanTween(_awardTran.gameObject);
			}
			Loader.LoadScene("UITest");
		}
	}
    
    //失败时候处理
    private void DoesNotStart()
    {
		if(!TileGameManager.Instance.gameJustStarted)
        {
            return;
        }
		
		//还体力
		GameManager.Instance().EnergySystem.AddEnergy(1);
		
        if(TileGameManager.Instance.itemDataList == null || TileGameManager.Instance.itemDataList.Count <= 0)
        {
            return;
        }
        //还道具
        foreach (var itemData in TileGameManager.Instance.itemDataList)
        {
            ItemType _itemType = GameManager.Instance().ItemSystem.GetItemTypeByID(itemData.itemID);
            GameManager.Instance().ItemSystem.AddItemNotSentServer(_itemType, 1);
        }
    }
    #endregion 设置
    
    #region 使用道具
    
    /// <summary>
    /// Stops every button's tween and restores its scale.
    /// </summary>
    private void OnGameOver()
    {
        for (var i=0; i<_levelItemComponentList.Count; i++){
			CancelPlayLeanTween(_levelItemComponentList[i].gameObject);
			_levelItemComponentList[i].transform.localScale = Vector3.one;
		}
    }
    
    /// <summary>
    /// Clicks are ignored after game over, while tiles are locked, or while any board destroy,
    /// merge, slide, drop, move or check routine is running.
    /// </summary>
    private void UseItemHandle(GameObject go)
    {
		if(
			ConditionManager.Instance.isGameOver 
           	|| TileGameManager.Instance.gameStateEnum == GameStateEnum.CantMoveTiles
           	||TileGameManager.Instance.destroying 
           	|| TileGameManager.Instance.tileMerge.merging 
           	|| TileGameManager.Instance.isInTriggerSpecialCheckRoutine 
           	|| TileGameManager.Instance.isSliding 
           	|| TileGameManager.Instance.isDroping
           	|| TileGameManager.Instance.isInMergePostCheckRoutine
           	|| TileGameManager.Instance.isTileMoveing
        )
        {
            return;
        }
		SoundManager.PlaySFX( SoundManager.LoadFromGroup("Button") );

		var levelItemComponet = go.GetComponent<LevelItemComponent>();
		ItemType _itemType = levelItemComponet.itemType;
		// When an item mode is already active, clicking any item button cancels that mode instead
		// of starting a new one. It hides the direction chooser, clears swapping and stops every
		// button's pulse.
		if(TileGameManager.Instance.gameStateEnum == GameStateEnum.UseHammerItem ||
		   TileGameManager.Instance.gameStateEnum == GameStateEnum.UseHorizontalMagicStickItem ||
		   TileGameManager.Instance.gameStateEnum == GameStateEnum.UseVerticalMagicStickItem ||
		   TileGameManager.Instance.gameStateEnum == GameStateEnum.UseCrossMagicStickItem ||
		   TileGameManager.Instance.gameStateEnum == GameStateEnum.UseSwappingItem
		)
		{
			WidgetEnable(_directionChooseTran, false);
			maskSprite.enabled = false;
			TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
			TileGameManager.Instance.ClearSwapping();
			
			for (var i=0; i<_levelItemComponentList.Count; i++)
			{
				CancelPlayLeanTween(_levelItemComponentList[i].gameObject);
				_levelItemComponentList[i].transform.localScale = Vector3.one;
			}
			return;
		}
		
		bool _isHas = GameManager.Instance().ItemSystem.HasItem(_itemType);
		ItemProperty _itemData = GameManager.Instance().ItemSystem.GetItemPropertyByType(_itemType);
		
		// Without the item, this becomes a purchase. It needs payments enabled, a store id on the
		// button and no request already pending. If payments are off, the customer service panel
		// opens instead.
		if(!_isHas)
        {
            string coinId = string.Empty;

			if(levelItemComponet.coinData != null && levelItemComponet.coinData.id != null)
			{
				coinId = levelItemComponet.coinData.id;
			}
			Debug.Log("~~~coin id~~~ " + coinId);

			if(GameConfigManager.Instance.canPay)
			{
				if(coinId != string.Empty 
				   && canPurchase)
				{
					canPurchase = false;

					// On PURCHASED, the listed types gain their conbinQuantity. A refresh notice
					// and a purchase log follow for any purchased type. canPurchase is set again
					// after any result, once the callback runs.
					StoreManager.GetInstance().PurchaseItem(coinId, result=>
					{
						switch(result.result)
						{
						case PurchaseResultEnum.PURCHASED:
							if(_itemType == ItemType.FiveMoreLife ||
							   _itemType == ItemType.TwityNineMoreLife ||
							   _itemType == ItemType.FiveMoreSteps ||
							   _itemType == ItemType.ResurrectionInGame ||
							   _itemType == ItemType.RaiseTenPerDestroyer)
							{
								GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType, _itemData.conbinQuantity);
							}
							else if(_itemType == ItemType.Hammer ||
							        _itemType == ItemType.HorizontalMagicStick ||
							        _itemType == ItemType.VerticalMagicStick ||
							        _itemType == ItemType.CrossMagicStick ||
							        _itemType == ItemType.SwappingItem ||
							        _itemType == ItemType.EnergyBallFiveDestroyer ||
							        _itemType == ItemType.RandomDestroyer)
							{
								GameManager.Instance().ItemSystem.AddItemForConsumption(_itemType, _itemData.conbinQuantity);
							}
							NotifyUtil.SendNotifyToUI(UIMessageEnum.OnRefreshGameItem, _itemType);
							StatisticsManager.Instance.LogBoosterPurchasedByMoney(_itemData.name, levelItemComponet.coinData.price);
							break;
						case PurchaseResultEnum.FAILED:
							break;
						}
						canPurchase = true;
					});

					// The coin label refresh is sent as soon as the request starts, not from the
					// callback.
					NotifyUtil.SendNotifyToUI(UIMessageEnum.OnUpdateCoinLabel, null);
				}
			}
			else
			{
				PanelController.DisplayPanel(UIPanelEnum.CustomerServicePanel);
			}
            return;
        }
		
		//使用
		
		if(_itemType == ItemType.FiveMoreSteps)
        {
			ItemStateDate _tempStateDate = new ItemStateDate();
			_tempStateDate.useInGame = true;
			GameManager.Instance().ItemSystem.UseItem(ItemType.FiveMoreSteps, _tempStateDate);
        }
		else
		{
			if(_itemType == ItemType.Hammer)
	        {
				TileGameManager.Instance.gameStateEnum = GameStateEnum.UseHammerItem;
	        }
			else if(_itemType == ItemType.HorizontalMagicStick)
	        {
				TileGameManager.Instance.gameStateEnum = GameStateEnum.UseHorizontalMagicStickItem;
	        }
			else if(_itemType == ItemType.VerticalMagicStick)
	        {
				TileGameManager.Instance.gameStateEnum = GameStateEnum.UseVerticalMagicStickItem;
	        }
			else if(_itemType == ItemType.CrossMagicStick)
	        {
				TileGameManager.Instance.gameStateEnum = GameStateEnum.UseCrossMagicStickItem;
	        }
			else if(_itemType == ItemType.SwappingItem)
	        {
				TileGameManager.Instance.gameStateEnum = GameStateEnum.UseSwappingItem;
			}
			
			// A button that is already pulsing is not given a second loop.
			if(!IsCurving(go))
			{
				CurveInfo _info;
				_info = new CurveInfo();
				_info.tranObj = go.transform;
				_info.timeObj = 0.8f;
				_info.curveObj = CurveLibrary.Instance.curve02;
				PlayCurveLoop(_info);
			}
		}
    }
    
	/// <summary>
	/// Applies the result of a used item and returns the state to None. For example, five extra
	/// moves with a limit of 20 and 3 left give a limit of 25 and 8 left. Extra moves apply only in
	/// move levels, and extra time only in timed levels.
	/// </summary>
	private void OnUsedGameItem(object obj)
    {
        if (obj == null)
        {
            return ;
        }
        TileGameManager.Instance.gameStateEnum = GameStateEnum.None;
        ItemUseStatic _usestatic = (ItemUseStatic)obj;
        ItemType _itemType = _usestatic.itemType;
        
        if(_itemType == ItemType.FiveMoreSteps && _levelInfoData.countType == CountEnum.Moves)
        {
			int _addValue = 5;
            typeCount += _addValue;
            typeLeft += _addValue;
            EffectLibrary.GetInstance().ShowRemindEffect(_rightTop.position);
            _typeCountLabel.text = typeLeft.ToString();
            _typeLabel.text = Language.Get("MenuPanel.Label.moves");
        }
        else if(_itemType == ItemType.FiveMoreTime && _levelInfoData.countType == CountEnum.Times)
        {
			int _addValue = 5;
            typeCount += _addValue;
            typeLeft += _addValue;
            _typeCountLabel.text = typeLeft.ToString();
			_typeLabel.text = Language.Get("MenuPanel.Label.timed");
        }
        else if(_itemType == ItemType.Hammer)
        {
        }
        else if(_itemType == ItemType.HorizontalMagicStick)
        {
			WidgetEnable(_directionChooseTran, false);
			maskSprite.enabled = false;
        }
        else if(_itemType == ItemType.VerticalMagicStick)
        {
        }
        else if(_itemType == ItemType.CrossMagicStick)
        {
        }
        else if(_itemType == ItemType.SwappingItem)
        {
			TileGameManager.Instance.ClearSwapping();
        }
        else if(_itemType == ItemType.ResurrectionInGame)
        {
			// Resurrection restores blood, tells the Princess object to resurrect, and adds
			// addMoves to the counter under the moves label.
			_hamsterTool.AddStateObj(_usestatic.addBlood, _levelInfoData.hamsterBlood);
			GameObjectUtil.FindObjectByType<Princess>().SendMessage("Resurrection");
            int _addValue = _usestatic.addMoves;
            typeCount += _addValue;
            typeLeft += _addValue;
            _typeCountLabel.text = typeLeft.ToString();
            _typeLabel.text = Language.Get("MenuPanel.Label.moves");
            
        }
        else if(_itemType == ItemType.RaiseTenPerDestroyer)
        {
        }

		
		// Unless the use came at game end, every pulse stops and the matching button's count drops
		// by one, not below zero.
		if(!_usestatic.inGameEnd)
		{
			for (var i=0; i<_levelItemComponentList.Count; i++)
			{
				CancelPlayLeanTween(_levelItemComponentList[i].gameObject);
				_levelItemComponentList[i].transform.localScale = Vector3.one;
				if(_levelItemComponentList[i].itemType == _itemType)
				{
					int _itemCount = _levelItemComponentList[i].ItemCount - 1;
					if(_itemCount < 0)
					{
						_itemCount = 0;
					}
					_levelItemComponentList[i].ItemCount = _itemCount;
				}
			}
		}
	}
	
	/// <summary>
	/// The payload is a boxed int that is cast to ItemType. Only the first matching button is
	/// refreshed, from the item system's count.
	/// </summary>
	private void OnRefreshGameItem(object obj)
    {
        if (obj == null)
        {
            return ;
        }
        ItemType _itemType = (ItemType)((int)obj);
		for (var i=0; i<_levelItemComponentList.Count; i++)
		{
			if(_levelItemComponentList[i].itemType == _itemType)
			{
				_levelItemComponentList[i].ItemCount = GameManager.Instance().ItemSystem.GetItemCount(_itemType);
				return;
			}
		}
    }
	/// <summary>
	/// Places the direction chooser over the tile beside the spawner, converting its position to
	/// screen pixels with Camera.main. No tile means nothing is shown.
	/// </summary>
	private void OnUseHorizontalMagicStick(object obj)
	{
		if(obj == null)
		{
			return;
		}
		ItemStateDate _itemStateDate = (ItemStateDate)obj;
		this._itemStateDate = _itemStateDate;
		Tile _tile = _itemStateDate.tileContainerBase.GetCurrentTileBesideSpawner();
		if(_tile == null)
		{
			return;
		}
		Vector3 _pos = Camera.main.WorldToScreenPoint(_tile.GetPosition());
		_directionChooseTran.GetComponent<UIAnchor>().pixelOffset.x = _pos.x;
		_directionChooseTran.GetComponent<UIAnchor>().pixelOffset.y = _pos.y;
		
		// The background sprite is named after the element enum. Elements without a case here keep
		// the previous horizontal and vertical sprites.
		backgroundSprite.spriteName = _tile.tileElementType.ToString();
		switch(_tile.tileElementType)
        {
            case TileElementEnum.TileFire:
                horiztalSprite.spriteName = "TileFireHorizontalSpecial";
                verticalSprite.spriteName = "TileFireVerticalSpecial";
                break;
            case TileElementEnum.TileFlower:
                horiztalSprite.spriteName = "TileFlowerHorizontalSpecial";
                verticalSprite.spriteName = "TileFlowerVerticalSpecial";
                break;
            case TileElementEnum.TileMashroom:
                horiztalSprite.spriteName = "TileMashroomHorizontalSpecial";
                verticalSprite.spriteName = "TileMashroomVerticalSpecial";
                break;
            case TileElementEnum.TileSun:
                horiztalSprite.spriteName = "TileSunHorizontalSpecial";
                verticalSprite.spriteName = "TileSunVerticalSpecial";
                break;
            case TileElementEnum.TileTree:
                horiztalSprite.spriteName = "TileTreeHorizontalSpecial";
                verticalSprite.spriteName = "TileTreeVerticalSpecial";
                break;
            case TileElementEnum.TileWater:
                horiztalSprite.spriteName = "TileWaterHorizontalSpecial";
                verticalSprite.spriteName = "TileWaterVerticalSpecial";
                break;
		}
		
		WidgetEnable(_directionChooseTran, true);
		maskSprite.enabled = true;
	}
	/// <summary>
	/// The two buttons differ only in the direction flag. Both then use the horizontal stick item
	/// with the state stored by OnUseHorizontalMagicStick.
	/// </summary>
	private void DirectionChooseHandle(GameObject go)
	{
		if(go == _horizatolButton.gameObject)
		{
			TileGameManager.Instance.isHorizatolWhenUseItem = true;
		}
		else if(go == _verticalButton.gameObject)
		{
			TileGameManager.Instance.isHorizatolWhenUseItem = false;
		}
		
		GameManager.Instance().ItemSystem.UseItem(ItemType.HorizontalMagicStick, _itemStateDate);
	}

	/// <summary>
	/// The lethal check runs before the zero-damage guard. A blow that reaches zero marks the
	/// hamster as dying, animates the bar, and waits attack / _enemyTool._moveSpeed seconds before
	/// setting blood to 0. For example, 30 / 60 gives 0.5 s.
	/// </summary>
	private void OnPrinBloodDecreaseDir(float defaultAttack)
	{
		if(TileGameManager.Instance.hamsterBlood - defaultAttack <= 0)
		{
			TileGameManager.Instance.hamsterDying = true;
		}
		if(defaultAttack <= 0)
		{
			return;
		}
		_hamsterTool.AddStateObj(-defaultAttack, _levelInfoData.hamsterBlood);
		// Non-lethal damage is subtracted at once. Lethal damage leaves the stored blood unchanged
		// until the wait ends and OnBloodChanged is raised.
		if(TileGameManager.Instance.hamsterBlood - defaultAttack > 0)
		{
			TileGameManager.Instance.hamsterBlood -= defaultAttack;
		}
		else
		{
			float _maxTime = defaultAttack/_enemyTool._moveSpeed;
			ScheduledTaskManager.main.WaitFor(_maxTime).Then(()=>
			{
				TileGameManager.Instance.hamsterBlood = 0;
				TileGameManager.Instance.hamsterDying = false;
				ConditionManager.Instance.OnBloodChanged();
			});
		}
	}
	
	/// <summary>
	/// Same flow for the enemy. Here enemyDying is set only when the blow is lethal, and damage of
	/// zero or less does nothing.
	/// </summary>
	private void OnWitchBloodDecreaseDir(float defaultAttack)
	{
		if(defaultAttack <= 0)
		{
			return;
		}
		_enemyTool.AddStateObj(-defaultAttack, _levelInfoData.enemyBlood);
		if(TileGameManager.Instance.enemyBlood - defaultAttack > 0)
		{
			TileGameManager.Instance.enemyBlood -= defaultAttack;
		}
		else
		{
			TileGameManager.Instance.enemyDying = true;
			float _maxTime = defaultAttack/_enemyTool._moveSpeed;
			ScheduledTaskManager.main.WaitFor(_maxTime).Then(()=>
			{
				TileGameManager.Instance.enemyBlood = 0;
				TileGameManager.Instance.enemyDying = false;
				ConditionManager.Instance.OnBloodChanged();
			});
		}
	}

	/// <summary>
	/// Looks up the item's attack value, and zero does nothing. A heart heals the hamster up to its
	/// level maximum: for example, 90 + 20 with a maximum of 100 gives 100. Apples and carrots have
	/// no effect here. Any other item damages the enemy.
	/// </summary>
	private void OnItemUsed(ItemTypeEnum _enum)
	{
		float _damageValue = ConfigContext.Instance.configFiles.scorePoint.GetAttackScoreByItemType(_enum);
		if(_damageValue != 0)
		{
			if(_enum == ItemTypeEnum.Heart)
			{
				_hamsterTool.AddStateObj(_damageValue, _levelInfoData.hamsterBlood);
				if(TileGameManager.Instance.hamsterBlood + _damageValue > _levelInfoData.hamsterBlood)
				{
					TileGameManager.Instance.hamsterBlood = _levelInfoData.hamsterBlood;
				}
				else
				{
					TileGameManager.Instance.hamsterBlood += _damageValue;
				}
			}
			else if(_enum == ItemTypeEnum.Apple ||
			        _enum == ItemTypeEnum.Carrot)
			{
			}
			else
			{
				_enemyTool.AddStateObj(-_damageValue, _levelInfoData.enemyBlood);
				if(TileGameManager.Instance.enemyBlood - _damageValue > 0)
				{
					TileGameManager.Instance.enemyBlood -= _damageValue;
				}
				else
				{
					float _maxTime = _damageValue/_enemyTool._moveSpeed;
					ScheduledTaskManager.main.WaitFor(_maxTime).Then(()=>
					{
						TileGameManager.Instance.enemyBlood = 0;
						TileGameManager.Instance.enemyDying = false;
						ConditionManager.Instance.OnBloodChanged();
					});
				}
			}
		}
	}
	
	/// <summary>
	/// The damage comes from the witch magic value for Evilness enemies and from the default dog
	/// attack otherwise. It follows the same delayed-zero path as the other lethal hits.
	/// </summary>
	private void OnEnemyAttack()
	{
		float _value = 0;
		if(_levelInfoData.enemyType == EnemyEnum.Evilness)
		{
			_value = ConfigContext.Instance.configFiles.Damage.Witch_Magic1Damage;
		}
		else
		{
			_value = ConfigContext.Instance.configFiles.scorePoint.defaultDogAttack;
		}

		_hamsterTool.AddStateObj(-_value, _levelInfoData.hamsterBlood);
		if(TileGameManager.Instance.hamsterBlood - _value > 0)
		{
			TileGameManager.Instance.hamsterBlood -= _value;
		}
		else
		{
			float _maxTime = _value/_enemyTool._moveSpeed;
			ScheduledTaskManager.main.WaitFor(_maxTime).Then(()=>
			{
				TileGameManager.Instance.hamsterBlood = 0;
				TileGameManager.Instance.hamsterDying = false;
				ConditionManager.Instance.OnBloodChanged();
			});
		}
	}
    
    
    #endregion 使用道具
	
	#region 清理时的处理
	
	/// <summary>
	/// Repeats Close's unsubscriptions so a panel destroyed without Close also detaches. Removing a
	/// handler that is not subscribed has no effect on a C# event.
	/// </summary>
	void OnDestroy()
	{
		TileGameManager.Instance.OnConditionChangeEvent -= OnConditionChange;
		TileGameManager.Instance.OnIceChangeEvent -= OnIceChange;
		TileGameManager.Instance.OnStoneChangeEvent -= OnStoneChange;
		TileGameManager.Instance.OnCollectionChangeEvent -= OnCollectionChange;
		TileGameManager.Instance.OnShowNoMatchedEvent -= OnShowNoMatched;
		TileGameManager.Instance.OnNoMatchedCompleteEvent -= OnNoMatchedComplete;
		TileGameManager.Instance.OnShowAwardTimeEvent -= OnShowAwardTime;
		TileGameManager.Instance.OnTimeChangedEvent -= OnTimeChanged;
		TileGameManager.Instance.OnLeftCountEvent -= OnLeftCount;
	}
	
	/// <summary>
	/// The handlers are detached before base.Close runs.
	/// </summary>
	public override void Close()
	{
		TileGameManager.Instance.OnConditionChangeEvent -= OnConditionChange;
		TileGameManager.Instance.OnIceChangeEvent -= OnIceChange;
		TileGameManager.Instance.OnStoneChangeEvent -= OnStoneChange;
		TileGameManager.Instance.OnCollectionChangeEvent -= OnCollectionChange;
		TileGameManager.Instance.OnShowNoMatchedEvent -= OnShowNoMatched;
		TileGameManager.Instance.OnNoMatchedCompleteEvent -= OnNoMatchedComplete;
		TileGameManager.Instance.OnShowAwardTimeEvent -= OnShowAwardTime;
		TileGameManager.Instance.OnTimeChangedEvent -= OnTimeChanged;
		TileGameManager.Instance.OnLeftCountEvent -= OnLeftCount;
        base.Close();
    }
    
    #endregion 清理时的处理
}
