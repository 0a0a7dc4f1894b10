using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Judges the level being played. It reads the level's targets at its start, follows the board's
/// events, and once the board has settled after a move (or an item, or a battle's blood at 0)
/// decides: the witch's blood at 0 wins, the princess's loses; the targets met win;
/// a score level is judged when its moves or time run out (the one-star score wins); out of moves
/// or time otherwise, FailureReasonPanel offers a continue. A win saves the stars and the high
/// score, unlocks the next level and reports the result to the game server.
/// </summary>
public class ConditionManager : MonoBehaviour
{
	private static ConditionManager _instance;

	public static ConditionManager Instance
	{
		get
		{
			if(_instance == null){
				GameObject go = new GameObject("ConditionManager");
				DontDestroyOnLoad(go);
				go.AddComponent<ConditionManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// True while an in-level item offer is open.
	/// </summary>
	public bool inUsingItem;

	public bool isGameOver;

	private LevelInfoData _levelInfoData;
	private WinConditionData _target = new WinConditionData();
	private bool _subscribed;
	private bool _dirty;
	private bool _settled;
	private bool _raiseTen;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// The level scene has its board: its targets are read and the boosters picked before it
	/// started are applied.
	/// </summary>
	public void StartLevel(LevelInfoData data)
	{
		Reset();
		_levelInfoData = data;
		_target.ResetMe();
		_target.scores = GetStarScore(StarStageEnum.OneStar);
		foreach(KeyValuePair<ConditionEnum, string> condition in data.levelTarget)
		{
			if((condition.Key == ConditionEnum.Collect || condition.Key == ConditionEnum.Special) && condition.Value != string.Empty)
			{
				foreach(string entry in condition.Value.Split(';'))
				{
					ItemCollectModel model = new ItemCollectModel();
					model.itemType = (ItemTypeEnum)int.Parse(entry.Split('/')[0]);
					model.itemCount = int.Parse(entry.Split('/')[1]);
					_target.itemList.Add(model);
				}
			}
		}
		if(ConditionConfig.Instance.collectIce)
		{
			_target.iceDestroiedCount = TileGameManager.Instance.GetIceCount();
		}
		if(ConditionConfig.Instance.collectStone)
		{
			_target.stoneDestroiedCount = TileGameManager.Instance.GetStoneCount();
		}
		_target.IsScoreSimple = _target.ScoreSimple();
		TileGameManager.Instance.addedLimit = 0;
		GameManager.Instance().ItemSystem.swapTile = null;
		if(!_subscribed)
		{
			_subscribed = true;
			TileGameManager.Instance.OnMoveFinishedEvent += OnMoveFinished;
			TileGameManager.Instance.OnTimeChangedEvent += OnTimeChanged;
			TileGameManager.Instance.OnIceChangeEvent += OnIceChange;
			TileGameManager.Instance.OnStoneChangeEvent += OnStoneChange;
			TileGameManager.Instance.OnCollectionChangeEvent += OnCollectionChange;
		}
		// The boosters go on the board once its tiles have been dealt; the aim banner keeps the
		// tiles held meanwhile.
		ScheduledTaskManager.main.WaitFor(0.5f).Then(() => {
			GameStateEnum state = TileGameManager.Instance.gameStateEnum;
			GameManager.Instance().ItemSystem.ApplyBoosters(TileGameManager.Instance.itemDataList);
			TileGameManager.Instance.gameStateEnum = state;
		});
	}

	/// <summary>
	/// The level is left: nothing of it is judged any more. Left unfinished, it is reported as lost
	/// with the items it used, but for the boosters DoesNotStart gives back before the first move.
	/// </summary>
	public void Reset()
	{
		List<string> used = GameManager.Instance().ItemSystem.usedInLevel;
		if(_levelInfoData != null && !isGameOver)
		{
			if(TileGameManager.Instance.gameJustStarted)
			{
				TileGameManager.Instance.itemDataList.ForEach(booster => used.Remove(booster.itemID + "_1"));
			}
			ReportResult(0, TileGameManager.Instance.score);
		}
		used.Clear();
		isGameOver = false;
		inUsingItem = false;
		_raiseTen = false;
		_dirty = _settled = false;
		_levelInfoData = null;
	}

	/// <summary>
	/// An item changed the board: it is judged once it has settled.
	/// </summary>
	public void OnItemUsed(ItemType type)
	{
		_raiseTen |= type == ItemType.RaiseTenPerDestroyer;
		_dirty = true;
	}

	private void OnMoveFinished(int moves)
	{
		_dirty = true;
	}

	private void OnTimeChanged(int elapsed)
	{
		_dirty = true;
	}

	private void OnIceChange(int count)
	{
		_target.TestIceResult(count);
	}

	private void OnStoneChange(int count)
	{
		_target.TestStoneResult(count);
	}

	private void OnCollectionChange(List<ItemCollectModel> collectList)
	{
		_target.TestCollectResult(collectList);
	}

	void Update()
	{
		if(_levelInfoData == null)
		{
			return;
		}
		if(TileGameManager.Instance.gameStateEnum != GameStateEnum.UseSwappingItem)
		{
			GameManager.Instance().ItemSystem.swapTile = null;
		}
		if(!_dirty || _levelInfoData == null || isGameOver || inUsingItem || !IsSettled())
		{
			_settled = false;
			return;
		}
		// A blocker broken this frame refills its cell in its LateUpdate: the board is judged once
		// it has stayed settled through a whole frame.
		if(!_settled)
		{
			_settled = true;
			return;
		}
		_dirty = _settled = false;
		Judge();
	}

	private bool IsSettled()
	{
		TileGameManager m = TileGameManager.Instance;
		return !m.inMoveState && !m.isTileMoveing && !m.destroying && !m.isDroping && !m.isSliding
			&& !m.isInMergePostCheckRoutine && !m.tileMerge.merging && !m.IsBusy();
	}

	private void Judge()
	{
		WinConditionData current = new WinConditionData();
		current.moves = TileGameManager.Instance.moves;
		current.scores = TileGameManager.Instance.score;
		_target.moves = _target.timeRemain = TileGameManager.Instance.GetLimit();
		_target.TestTimeResult(TileGameManager.Instance.elapsedTime);
		_target.TestResult(current);
		bool timed = _levelInfoData.countType == CountEnum.Times;
		bool outOfTurns = timed ? !_target.HasTimes : !_target.HasMoves;
		if(_levelInfoData.levelType == LevelEnum.Battle)
		{
			if(TileGameManager.Instance.enemyBlood <= 0)
			{
				Win();
			}
			else if(TileGameManager.Instance.hamsterBlood <= 0)
			{
				Fail(ItemType.ResurrectionInGame);
			}
			else if(outOfTurns)
			{
				Fail(ItemType.FiveMoreSteps);
			}
			return;
		}
		bool goalsMet = (_target.itemList.Count == 0 || _target.IsAchieveItem) && _target.IsAchieveIceDestroied && _target.IsAchieveStoneDestroied;
		if(!_target.IsScoreSimple && goalsMet)
		{
			Win();
		}
		else if(outOfTurns)
		{
			if(_target.IsScoreSimple && _target.IsAchieveScore)
			{
				Win();
			}
			else
			{
				Fail(timed ? ItemType.FiveMoreTime : ItemType.FiveMoreSteps);
			}
		}
	}

	/// <summary>
	/// A battle's blood reached 0: once the board has settled, the witch's wins, the princess's loses.
	/// </summary>
	public void OnBloodChanged()
	{
		_dirty = true;
	}

	/// <summary>
	/// Ends the level at once with the given result (the continue was declined).
	/// </summary>
	public void EndGameDirectly(bool win)
	{
		inUsingItem = false;
		if(_levelInfoData == null || isGameOver)
		{
			return;
		}
		if(win)
		{
			Win();
			return;
		}
		isGameOver = true;
		ReportResult(0, TileGameManager.Instance.score);
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnGameOver);
		PanelController.DisplayPanel(UIPanelEnum.LoseTipsPanel, ResultInfo(TileGameManager.Instance.score));
	}

	/// <summary>
	/// Out of moves, time or blood: the board stops and the item that would go on is offered:
	/// SureUsePanel uses one the player owns, FailureReasonPanel buys one.
	/// </summary>
	private void Fail(ItemType itemType)
	{
		inUsingItem = true;
		TileGameManager.Instance.EndBattle(false);
		TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
		WindowInfo info = ResultInfo(TileGameManager.Instance.score);
		info.itemType = itemType;
		info.parentPanel = UIPanelEnum.MenuPanel;
		bool owned = itemType != ItemType.FiveMoreTime && GameManager.Instance().ItemSystem.HasItem(itemType);
		PanelController.DisplayPanel(owned ? UIPanelEnum.SureUsePanel : UIPanelEnum.FailureReasonPanel, info);
	}

	private void Win()
	{
		isGameOver = true;
		TileGameManager.Instance.EndBattle(true);
		TileGameManager.Instance.gameStateEnum = GameStateEnum.CantMoveTiles;
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnGameOver);
		int score = TileGameManager.Instance.score;
		int movesLeft = _levelInfoData.countType == CountEnum.Moves ? Mathf.Max(0, TileGameManager.Instance.GetLimit() - TileGameManager.Instance.moves) : 0;
		WindowInfo info = ResultInfo(score);
		info.raisedScore = score + movesLeft * ConfigContext.Instance.configFiles.scorePoint.destroySpecial + (_raiseTen ? score / 10 : 0);
		info.stars = Mathf.Max(1, GetStars(info.raisedScore));
		info.isNewHighScore = SaveResult(info.raisedScore, info.stars);
		PanelController.DisplayPanel(UIPanelEnum.WinTipsPanel, info);
	}

	private WindowInfo ResultInfo(int score)
	{
		WindowInfo info = new WindowInfo();
		info.id = _levelInfoData.id;
		info.score = score;
		info.raisedScore = score;
		info.levelInfoData = _levelInfoData;
		info.winConditionData = _target;
		return info;
	}

	/// <summary>
	/// The stars a score earns: one for each star stage it reaches.
	/// </summary>
	private int GetStars(int score)
	{
		int stars = 0;
		foreach(StarStageModel stage in _levelInfoData.starStage)
		{
			if(score >= stage.starScore)
			{
				stars++;
			}
		}
		return stars;
	}

	private int GetStarScore(StarStageEnum starType)
	{
		foreach(StarStageModel stage in _levelInfoData.starStage)
		{
			if(stage.starType == starType)
			{
				return stage.starScore;
			}
		}
		return 0;
	}

	/// <summary>
	/// Saves a passed level: its stars and high score only where beaten, the next level unlocked,
	/// and where the player stands on the map. Returns whether the high score was beaten.
	/// </summary>
	private bool SaveResult(int score, int stars)
	{
		string id = _levelInfoData.id;
		LevelData levels = ConfigContext.Instance.gameLevelData;
		PlayerLevelData data = ConfigContext.Instance.GetPlayerInfoByID(id);
		bool newHighScore = score > data.highScore;
		data.passed = true;
		data.star = Mathf.Max(data.star, stars);
		data.highScore = Mathf.Max(data.highScore, score);
		ConfigContext.Instance.SavePlayerInfo(data);

		string nextID = ConfigContext.Instance.GetNextIDByID(id);
		PlayerLevelData next = ConfigContext.Instance.GetPlayerInfoByID(nextID);
		if(next != null && next.locked)
		{
			next.locked = false;
			next.visiable = true;
			ConfigContext.Instance.SavePlayerInfo(next);
			levels.newID = nextID;
		}
		levels.curPlayID = id;
		string account = ConnectionManager.Instance.Account;
		EasySaveManager.SaveString(levels.curPlayID, account, FileEnum.PlayerInfo.ToString(), "CurPlayID");
		EasySaveManager.SaveString(levels.newID, account, FileEnum.PlayerInfo.ToString(), "NewID");
		ReportResult(stars, data.highScore);
		return newHighScore;
	}

	/// <summary>
	/// Reports the level's result (0 stars when lost) and the items it used, which the server takes
	/// off the player's.
	/// </summary>
	private void ReportResult(int stars, int score)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("level", int.Parse(_levelInfoData.id).ToString());
		dic.Add("star", stars.ToString());
		dic.Add("score", score.ToString());
		dic.Add("score_sum", ConfigContext.Instance.GetScoreSum().ToString());
		dic.Add("tools", string.Join(",", GameManager.Instance().ItemSystem.usedInLevel.ToArray()));
		ConnectionManager.Instance.SentLevelInfoRequest(dic);
	}
}
