using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's persistent manager. These are the settings the login scene gives it: whether the
/// game talks to its server, whether Facebook signs in through the phone's SDK, whether local
/// data is wiped at login, and the level-count and unlocking settings ConfigContext reads. In a
/// level scene it runs the board: it takes the player's swipe, swaps, has tileMerge find and
/// resolve the matches, drops and refills the columns until the board settles, counts the move,
/// the score and the targets, shows a hint when the player waits and reshuffles a board with no
/// move left.
/// </summary>
public class TileGameManager : MonoBehaviour
{
	public static TileGameManager Instance { get; private set; }

	public bool isConnectServer;
	public bool isFacebookOnPhone;
	public bool deleteLocalData;

	/// <summary>
	/// The number of levels this build ships; saved level data of another count is rebuilt.
	/// </summary>
	public int idCount;
	public int addVirtualLevel;
	public bool openAllLevels;
	public int levelCount;

	/// <summary>
	/// True while the next area waits to be opened.
	/// </summary>
	public bool lockingArea;

	/// <summary>
	/// The level last chosen or played, and whether the map opens as after a fresh start of it
	/// or a return from it.
	/// </summary>
	public string currentID = "001";
	public bool isNewStart;
	public bool isBackFromGame;
	public int playTimes;

	/// <summary>
	/// Map taps: a map button was just tapped; the avatars were lined up again since the last tap on
	/// them (which shows the friends' names).
	/// </summary>
	public bool hasClickedMapButton;
	public bool hasClickedPlayerButton;

	/// <summary>
	/// The daily gift: its panel was opened, a gift waits to be claimed.
	/// </summary>
	public bool openedDailyPanel;
	public bool hasDailyGiftToGet;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The boosters picked for the level being played.
	/// </summary>
	public System.Collections.Generic.List<ItemData> itemDataList = new System.Collections.Generic.List<ItemData>();

	/// <summary>
	/// The passed levels whose gift waits on the map; the one being claimed, and whether the map
	/// (not LevelInfoPanel) asked; the items the last claim gave.
	/// </summary>
	public System.Collections.Generic.List<string> giftLevelIds = new System.Collections.Generic.List<string>();
	public string curGiftLevelId;
	public bool sentToMap;
	public System.Collections.Generic.List<ItemProperty> levelgiftList = new System.Collections.Generic.List<ItemProperty>();

	/// <summary>
	/// Today's calendar gift was claimed in this session.
	/// </summary>
	public bool hasGettedGift;

	#region board
	public delegate void ConditionChangeHandler(WinConditionData condition);
	public delegate void CountChangeHandler(int count);
	public delegate void CollectionChangeHandler(List<ItemCollectModel> collectList);
	public delegate void BoardHandler();

	public event ConditionChangeHandler OnConditionChangeEvent;
	public event CountChangeHandler OnIceChangeEvent;
	public event CountChangeHandler OnStoneChangeEvent;
	public event CountChangeHandler OnLeftCountEvent;
	public event CountChangeHandler OnTimeChangedEvent;
	/// <summary>
	/// Raised once a move has settled, with the number of moves made.
	/// </summary>
	public event CountChangeHandler OnMoveFinishedEvent;
	public event CollectionChangeHandler OnCollectionChangeEvent;
	public event BoardHandler OnShowNoMatchedEvent;
	public event BoardHandler OnNoMatchedCompleteEvent;
	public event BoardHandler OnShowAwardTimeEvent;

	public static int totalTileDestroyCount;

	public TileMerge tileMerge = new TileMerge();
	public List<Tile> activeTiles = new List<Tile>();
	public List<TileContainerBase> obstacleContainers = new List<TileContainerBase>();
	/// <summary>
	/// The board's rows, top first; each holds its cells left to right.
	/// </summary>
	public List<ContainerRow> containerRowList = new List<ContainerRow>();
	public TileConfigData configData;
	public LevelInfoData levelInfoData;
	public GameStateEnum gameStateEnum;

	public bool moveLock;
	/// <summary>
	/// True from the player's swipe until the board has settled.
	/// </summary>
	public bool inMoveState;
	public bool isTileMoveing;
	public bool isDroping;
	public bool isSliding;
	public bool destroying;
	public bool isInTriggerSpecialCheckRoutine;
	public bool isInMergePostCheckRoutine;
	public bool isDoubleSpecial;
	public int destroyingCount;
	public bool gameJustStarted;
	public bool isHorizatolWhenUseItem;

	public float hamsterBlood;
	public float enemyBlood;
	public bool hamsterDying;
	public bool enemyDying;
	public int princessCollectionCount;
	public int witchCollectionCount;

	/// <summary>
	/// The level's score, the moves made, the seconds gone in a timed level, and the cascade
	/// wave being resolved (1 for the player's own match).
	/// </summary>
	public int score;
	public int moves;
	public int elapsedTime;
	public int combo;
	/// <summary>
	/// The two tiles a hint points at, once the player has waited hintTime.
	/// </summary>
	public Tile[] hintTiles;
	/// <summary>
	/// True from the report of a board with no move until its reshuffle.
	/// </summary>
	public bool reshuffling;

	private int _iceDestroied;
	private int _stoneDestroied;
	private int _iceTotal;
	private int _stoneTotal;
	private Dictionary<ItemTypeEnum, int> _collected = new Dictionary<ItemTypeEnum, int>();
	private bool _inLevel;
	private int _startFrame;
	private float _idleTime;
	private float _clock;
	private Tile _touchedTile;
	/// <summary>
	/// The tile state changes the idle checks last saw, and the move they found then.
	/// </summary>
	private int _checkedChanges = -1;
	private Tile[] _potentialMove;
	private Tile[] _swapped;
	private int _switching;
	private bool _swappingBack;
	private bool _swapByItem;
	private bool _moveCounted;

	/// <summary>
	/// Called by the level scene's start code before its blockers start: the board of the level
	/// being loaded begins empty, with the level's data, and the player's swipes reach it.
	/// </summary>
	public void InitLevel(LevelInfoData data, TileConfigData config)
	{
		levelInfoData = data;
		configData = config;
		tileMerge = new TileMerge();
		activeTiles.Clear();
		obstacleContainers.Clear();
		containerRowList.Clear();
		_collected.Clear();
		gameStateEnum = GameStateEnum.None;
		moveLock = inMoveState = isTileMoveing = isDroping = isSliding = destroying = false;
		isInTriggerSpecialCheckRoutine = isInMergePostCheckRoutine = isDoubleSpecial = false;
		destroyingCount = 0;
		gameJustStarted = true;
		score = moves = elapsedTime = combo = 0;
		_iceDestroied = _stoneDestroied = 0;
		hamsterBlood = data.hamsterBlood;
		enemyBlood = data.enemyBlood;
		hamsterDying = enemyDying = false;
		princessCollectionCount = witchCollectionCount = 0;
		hintTiles = null;
		_idleTime = _clock = 0f;
		reshuffling = false;
		_swapped = null;
		_touchedTile = null;
		_startFrame = Time.frameCount;
		_checkedChanges = -1;
		if (!_inLevel)
		{
			EasyTouch.On_SwipeStart += OnSwipeStart;
			EasyTouch.On_Swipe += OnSwipe;
			EasyTouch.On_SimpleTap += OnTap;
			_inLevel = true;
		}
	}

	/// <summary>
	/// The moves (or seconds) the level allows.
	/// </summary>
	public int GetLimit()
	{
		if (levelInfoData == null)
		{
			return 0;
		}
		string limit;
		ConditionEnum key = levelInfoData.countType == CountEnum.Times ? ConditionEnum.Timed : ConditionEnum.Moves;
		return (levelInfoData.levelTarget.TryGetValue(key, out limit) ? int.Parse(limit) : 0) + addedLimit;
	}

	public int GetComboScore(int baseScore)
	{
		return baseScore * Mathf.Max(1, combo);
	}

	public void IncreaseScoreCount(int add)
	{
		score += add;
		RaiseConditionChange();
	}

	public void IncreaseIceCount(int count)
	{
		_iceDestroied += count;
		if (OnIceChangeEvent != null)
		{
			OnIceChangeEvent(_iceDestroied);
		}
	}

	public void IncreaseStoneCount(int count)
	{
		_stoneDestroied += count;
		if (OnStoneChangeEvent != null)
		{
			OnStoneChangeEvent(_stoneDestroied);
		}
	}

	/// <summary>
	/// The hits it takes to clear the level's ice: heavy ice counts twice.
	/// </summary>
	public int GetIceCount()
	{
		return _iceTotal;
	}

	/// <summary>
	/// The hits it takes to clear the level's stones: a stone cracks first, then breaks.
	/// </summary>
	public int GetStoneCount()
	{
		return _stoneTotal;
	}

	/// <summary>
	/// Counts what the level's blockers take to clear; the start code calls it once they are placed.
	/// </summary>
	public void CountBlockers(List<BlockerTypeEnum> blockers)
	{
		_iceTotal = _stoneTotal = 0;
		foreach (BlockerTypeEnum b in blockers)
		{
			if (b == BlockerTypeEnum.Ice) _iceTotal += 1;
			if (b == BlockerTypeEnum.HeavyIce) _iceTotal += 2;
			if (b == BlockerTypeEnum.CrackedStone) _stoneTotal += 1;
			if (b == BlockerTypeEnum.Stone) _stoneTotal += 2;
			if (b == BlockerTypeEnum.SpecialStone) _stoneTotal += 1;
		}
	}

	/// <summary>
	/// One more of that item or colour collected; the collected counts go to the listeners.
	/// </summary>
	public void IncreaseItemCount(ItemTypeEnum itemType)
	{
		if (itemType == ItemTypeEnum.None)
		{
			return;
		}
		int count;
		_collected.TryGetValue(itemType, out count);
		_collected[itemType] = count + 1;
		if (levelInfoData != null && levelInfoData.princessElements.Contains(itemType))
		{
			princessCollectionCount++;
			AddAnger(true);
		}
		if (levelInfoData != null && levelInfoData.witchElements.Contains(itemType))
		{
			witchCollectionCount++;
			AddAnger(false);
		}
		if (itemType == ItemTypeEnum.Cake || itemType == ItemTypeEnum.FryingPan)
		{
			CastMagic(itemType);
		}
		if (OnCollectionChangeEvent != null)
		{
			List<ItemCollectModel> list = new List<ItemCollectModel>();
			foreach (KeyValuePair<ItemTypeEnum, int> pair in _collected)
			{
				ItemCollectModel model = new ItemCollectModel();
				model.itemType = pair.Key;
				model.itemCount = pair.Value;
				list.Add(model);
			}
			OnCollectionChangeEvent(list);
		}
	}

	public int GetCollectedCount(ItemTypeEnum itemType)
	{
		int count;
		_collected.TryGetValue(itemType, out count);
		return count;
	}

	public void ClearSwapping()
	{
		_touchedTile = null;
	}

	private void RaiseConditionChange()
	{
		if (OnConditionChangeEvent != null)
		{
			WinConditionData condition = new WinConditionData();
			condition.scores = score;
			condition.moves = moves;
			condition.timeRemain = GetLimit() - elapsedTime;
			OnConditionChangeEvent(condition);
		}
	}

	/// <summary>
	/// True while no move runs and the panels leave the board to the player.
	/// </summary>
	public bool CanMoveTiles()
	{
		return _inLevel && !inMoveState && !moveLock && !reshuffling && gameStateEnum == GameStateEnum.None
			&& Time.frameCount > _startFrame + 2 && !IsBusy();
	}

	private void OnSwipeStart(Gesture gesture)
	{
		_touchedTile = CanMoveTiles() ? TileAt(gesture.position) : null;
	}

	private void OnSwipe(Gesture gesture)
	{
		if (_touchedTile == null || gesture.swipe == EasyTouch.SwipeType.None || gesture.swipe == EasyTouch.SwipeType.Other)
		{
			return;
		}
		Tile tile = _touchedTile;
		_touchedTile = null;
		if (CanMoveTiles() && tile.currentTile.TestStationaryState())
		{
			TileStateData data = new TileStateData();
			data.gesture = gesture;
			data.sourceTile = tile;
			tile.GoMoveState(data);
		}
	}

	/// <summary>
	/// A tap on a tile while an item is chosen uses the item there, as a tap on an empty blocked
	/// cell does through its Blocker; magic sticks take only plain, discolour and time-bonus tiles.
	/// </summary>
	private void OnTap(Gesture gesture)
	{
		if (moveLock || inMoveState)
		{
			return;
		}
		Tile tile = TileAt(gesture.position);
		if (tile == null || tile.GetCurrentContainer() == null)
		{
			return;
		}
		ItemType item;
		switch (gameStateEnum)
		{
			case GameStateEnum.UseHammerItem: item = ItemType.Hammer; break;
			case GameStateEnum.UseHorizontalMagicStickItem: item = ItemType.HorizontalMagicStick; break;
			case GameStateEnum.UseVerticalMagicStickItem: item = ItemType.VerticalMagicStick; break;
			case GameStateEnum.UseCrossMagicStickItem: item = ItemType.CrossMagicStick; break;
			case GameStateEnum.UseSwappingItem: item = ItemType.SwappingItem; break;
			default: return;
		}
		bool plain = tile.tileType == TileTypeEnum.Normal || tile.tileType == TileTypeEnum.DiscolourTile || tile.tileType == TileTypeEnum.TimeBonus;
		if (!plain && item != ItemType.Hammer && item != ItemType.SwappingItem)
		{
			return;
		}
		ItemStateDate state = new ItemStateDate();
		state.tileContainerBase = tile.GetCurrentContainer();
		state.gesture = gesture;
		state.useInGame = true;
		GameManager.Instance().ItemSystem.UseItem(item, state);
	}

	/// <summary>
	/// The tile under a point of the screen, or null.
	/// </summary>
	public Tile TileAt(Vector2 screen)
	{
		if (Camera.main == null)
		{
			return null;
		}
		Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
		RaycastHit2D hit = Physics2D.Raycast(world, Vector2.zero, Mathf.Infinity, LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.Tile));
		return hit.collider == null ? null : hit.collider.GetComponent<Tile>();
	}

	/// <summary>
	/// A tile's move state found a neighbour to swap with, or the swapping item picked two: both
	/// tiles switch places.
	/// </summary>
	public void SwapTiles(Tile source, Tile target, bool byItem = false)
	{
		_swapByItem = byItem;
		inMoveState = true;
		isTileMoveing = true;
		hintTiles = null;
		_swappingBack = false;
		StartSwitch(source, target);
	}

	private void StartSwitch(Tile a, Tile b)
	{
		_swapped = new Tile[] { a, b };
		_switching = 2;
		isTileMoveing = true;
		TileStateData dataA = new TileStateData();
		dataA.sourceTile = a;
		dataA.switchTile = b;
		dataA.targetPosition = b.GetPosition();
		TileStateData dataB = new TileStateData();
		dataB.sourceTile = b;
		dataB.switchTile = a;
		dataB.targetPosition = a.GetPosition();
		a.GoSwitchState(dataA);
		b.GoSwitchState(dataB);
	}

	/// <summary>
	/// A switch state reached its target. Once both tiles are there, the swap is judged: a
	/// rainbow tile clears the other tile's colour, two specials set each other off, a swap that
	/// makes a line resolves it, and any other swap goes back and costs no move. The swapping
	/// item's swap costs no move and stays without a line.
	/// </summary>
	public void OnTileSwitched(Tile tile)
	{
		if (_swapped == null || --_switching > 0)
		{
			return;
		}
		Tile a = _swapped[0];
		Tile b = _swapped[1];
		isTileMoveing = false;
		if (_swappingBack)
		{
			_swapped = null;
			inMoveState = false;
			return;
		}
		combo = 1;
		if (tileMerge.MergeSwapped(a, b) || _swapByItem)
		{
			if (!_swapByItem)
			{
				CountMove();
			}
			return;
		}
		_swappingBack = true;
		StartSwitch(b, a);
	}

	private void CountMove()
	{
		_moveCounted = true;
		if (levelInfoData == null || levelInfoData.countType != CountEnum.Times)
		{
			moves++;
		}
		gameJustStarted = false;
		RaiseConditionChange();
		if (OnLeftCountEvent != null && levelInfoData != null && levelInfoData.countType == CountEnum.Moves)
		{
			OnLeftCountEvent(Mathf.Max(0, GetLimit() - moves));
		}
	}

	/// <summary>
	/// True while tiles are being destroyed or a sweep or combination still holds cells.
	/// </summary>
	public bool IsBusy()
	{
		if (destroyingCount > 0 || isDoubleSpecial || tileMerge.containersToBeProcessed.Count > 0)
		{
			return true;
		}
		foreach (Tile t in activeTiles)
		{
			if (t.destroying || t.currentTile.TestDestroyState())
			{
				return true;
			}
		}
		return false;
	}

	void Update()
	{
		if (!_inLevel || Time.frameCount <= _startFrame + 2)
		{
			return;
		}
		if (levelInfoData != null && levelInfoData.countType == CountEnum.Times && !reshuffling)
		{
			_clock += Time.deltaTime;
			if (_clock >= 1f && elapsedTime < GetLimit())
			{
				_clock -= 1f;
				elapsedTime++;
				if (OnTimeChangedEvent != null)
				{
					OnTimeChangedEvent(elapsedTime);
				}
			}
		}
		if (isTileMoveing)
		{
			return;
		}
		destroying = IsBusy();
		isDroping = isSliding = false;
		foreach (Tile t in activeTiles)
		{
			isDroping |= t.currentTile.TestDropState();
			isSliding |= t.currentTile.TestSlideState();
		}
		if (destroying || isDroping || isSliding)
		{
			_idleTime = 0f;
			return;
		}
		if (!inMoveState && !_moveCounted && _checkedChanges == TileStateMachine.changes)
		{
			IdleCheck();
			return;
		}
		isInMergePostCheckRoutine = true;
		if (tileMerge.FillStep())
		{
			return;
		}
		if (tileMerge.ResolveBoardMatches())
		{
			foreach (Actor actor in GameObjectUtil.FindObjectsByType<Actor>())
			{
				actor.Combo(combo);
			}
			return;
		}
		isInMergePostCheckRoutine = false;
		if (inMoveState || _moveCounted)
		{
			Settle();
			return;
		}
		IdleCheck();
	}

	/// <summary>
	/// The board is still: the move is over.
	/// </summary>
	private void Settle()
	{
		inMoveState = false;
		combo = 0;
		foreach (Tile t in activeTiles)
		{
			t.newlySpawned = false;
			t.newlyConverted = false;
		}
		foreach (ContainerRow row in containerRowList)
		{
			foreach (TileContainerBase c in row.rowContainers)
			{
				c.triggeredToSpawn = false;
				c.column.changed = false;
			}
		}
		if (_moveCounted)
		{
			_moveCounted = false;
			if (OnMoveFinishedEvent != null)
			{
				OnMoveFinishedEvent(moves);
			}
			RaiseConditionChange();
		}
		_idleTime = 0f;
	}

	/// <summary>
	/// While the player waits: a board with no move is reported and reshuffled, and after hintTime
	/// a possible move is hinted.
	/// </summary>
	private void IdleCheck()
	{
		if (reshuffling || activeTiles.Count == 0)
		{
			return;
		}
		if (_checkedChanges != TileStateMachine.changes)
		{
			_checkedChanges = TileStateMachine.changes;
			_potentialMove = tileMerge.FindPotentialMove();
		}
		Tile[] move = _potentialMove;
		if (move == null)
		{
			reshuffling = true;
			hintTiles = null;
			if (OnShowNoMatchedEvent != null)
			{
				OnShowNoMatchedEvent();
			}
			else
			{
				ScheduledTaskManager.main.WaitFor(1.3f).Then(SwitchAllTilesMatched);
			}
			return;
		}
		_idleTime += Time.deltaTime;
		if (hintTiles == null && configData != null && _idleTime >= configData.hintTime && gameStateEnum == GameStateEnum.None)
		{
			hintTiles = move;
			EffectLibrary.GetInstance().ShowRemindEffect(move[0].GetPosition());
			EffectLibrary.GetInstance().ShowRemindEffect(move[1].GetPosition());
		}
	}

	/// <summary>
	/// Reshuffles a board with no move: the colours of the plain tiles are dealt again until no
	/// line is ready and a move exists.
	/// </summary>
	public void SwitchAllTilesMatched()
	{
		if (!_inLevel)
		{
			return;
		}
		tileMerge.Reshuffle();
		reshuffling = false;
		_checkedChanges = -1;
		_idleTime = 0f;
		if (OnNoMatchedCompleteEvent != null)
		{
			OnNoMatchedCompleteEvent();
		}
	}

	void OnDestroy()
	{
		ExitLevel();
	}

	/// <summary>
	/// The level scene is left: swipes no longer reach the board.
	/// </summary>
	public void ExitLevel()
	{
		if (_inLevel)
		{
			EasyTouch.On_SwipeStart -= OnSwipeStart;
			EasyTouch.On_Swipe -= OnSwipe;
			EasyTouch.On_SimpleTap -= OnTap;
			_inLevel = false;
		}
		activeTiles.Clear();
		containerRowList.Clear();
		obstacleContainers.Clear();
		AssetLibrary.Instance.Clear();
	}

	/// <summary>
	/// A time bonus was destroyed in a timed level: the player has that many seconds more.
	/// </summary>
	public void AwardTime(int seconds)
	{
		elapsedTime -= seconds;
		if (OnTimeChangedEvent != null)
		{
			OnTimeChangedEvent(elapsedTime);
		}
		if (OnShowAwardTimeEvent != null)
		{
			OnShowAwardTimeEvent();
		}
	}
	#endregion

	/// <summary>
	/// Moves or seconds that items added to the level's limit.
	/// </summary>
	public int addedLimit;

	#region battle
	/// <summary>
	/// The number of elements that fill an anger bar (the bars' full value in MenuPanel).
	/// </summary>
	private const int ANGER_FULL = 21;

	/// <summary>
	/// Battle: an element of the princess's or the witch's was matched. That side's anger bar
	/// takes the count; at ANGER_FULL it empties, the count starts again and that side attacks
	/// with its first or second move: the princess hits the witch, or the witch casts the magic
	/// that hits the princess.
	/// </summary>
	private void AddAnger(bool princessSide)
	{
		int count = princessSide ? princessCollectionCount : witchCollectionCount;
		NotifyUtil.SendNotifyToUI(princessSide ? UIMessageEnum.OnGoodGuyAngerChanged : UIMessageEnum.OnBadGuyAngerChanged, count);
		Princess princess = GameObjectUtil.FindObjectByType<Princess>();
		Witch witch = GameObjectUtil.FindObjectByType<Witch>();
		if (count < ANGER_FULL || princess == null || witch == null || ConditionManager.Instance.isGameOver)
		{
			return;
		}
		string move = Random.Range(1, 3).ToString();
		if (princessSide)
		{
			princessCollectionCount = 0;
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnGoodGuyAngerFull);
			princess.SendMessage("Attack" + move);
			witch.SendMessage("HitByAttack" + move);
			return;
		}
		witchCollectionCount = 0;
		NotifyUtil.SendNotifyToUI(UIMessageEnum.OnBadGuyAngerFull);
		witch.SendMessage("Attack" + move);
		if (move == "1")
		{
			princess.magic1 = true;
			princess.CanBeHit1();
		}
		else
		{
			princess.WaitForWitchMagic2();
		}
	}

	/// <summary>
	/// Battle: a cake or a frying pan was collected: the princess casts her first or second magic
	/// and the witch is hit by it.
	/// </summary>
	private void CastMagic(ItemTypeEnum itemType)
	{
		Princess princess = GameObjectUtil.FindObjectByType<Princess>();
		Witch witch = GameObjectUtil.FindObjectByType<Witch>();
		if (princess == null || witch == null)
		{
			return;
		}
		princess.itemTypeSequence.Enqueue(itemType);
		witch.itemTypeSequence.Enqueue(itemType);
		princess.Play();
		witch.Play();
	}

	/// <summary>
	/// The level is over: in a battle the winner celebrates and the loser falls.
	/// </summary>
	public void EndBattle(bool princessWins)
	{
		Princess princess = GameObjectUtil.FindObjectByType<Princess>();
		Witch witch = GameObjectUtil.FindObjectByType<Witch>();
		if (princess == null || witch == null)
		{
			return;
		}
		if (princessWins)
		{
			witch.Lose();
			princess.SendMessage("OnWin");
		}
		else
		{
			princess.SendMessage("Lose");
			witch.OnWin();
		}
	}
	#endregion
}
