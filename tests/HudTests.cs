/*
 * Plays level scenes through the booted game as a guest and checks the HUD, item use, win, loss
 * and leave flows. StartLevel resets to a save folder, seeds the random generator, logs in,
 * rewrites level 001's move limit and star scores in the loaded config, grants items, then opens
 * the level from the map, picking boosters on the way. Move swipes a move the board suggests and
 * steps until the board settles, and Click asserts that the control exists before waiting 0.6 s.
 * Results are read as screen text through GameRun.Panel and from the config, item and energy
 * systems. HudServerTests runs a game server for each test instance and reads the player record
 * the server writes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level's HUD, items in play, winning, losing and leaving a level (issue 11). A guest
/// taps level 1 on the map, starts it from its info panel and plays real moves.</summary>
public class HudTests
{
	/// <summary>
	/// These are read on every use and never cached, because GameRun.Start sets the game's statics
	/// back between starts.
	/// </summary>
	static ItemSystem Items { get { return GameManager.Instance().ItemSystem; } }
	static TileGameManager Board { get { return TileGameManager.Instance; } }

	/// <summary>A new guest starts level 001 with the given move limit and star scores, and the
	/// boosters picked in its info panel; the aim banner has gone.</summary>
	static void StartLevel(int moves = 22, int one = 1000, int two = 2000, int three = 3000, string save = null, string[] boosters = null, ItemType[] owned = null)
	{
		// A null save gives a fresh folder; passing one in lets a test start again on the same
		// save and check what was stored.
		GameRun.Start(save ?? GameRun.NewSaveFolder());
		// A fixed seed makes FindPotentialMove and the scores repeat from run to run.
		UnityEngine.Random.InitState(3);
		Player.Run(0.5f);
		Assert.True(PlayerInput.Click("TouristButton"));
		Player.Step();
		// The config is edited after the guest login and before the level opens; moves are stored
		// as text and starStage[0..2] hold the one-, two- and three-star scores.
		LevelInfoData level = ConfigContext.Instance.GetLevelInfoByID("001");
		level.levelTarget[ConditionEnum.Moves] = moves.ToString();
		level.starStage[0].starScore = one;
		level.starStage[1].starScore = two;
		level.starStage[2].starScore = three;
		// A null array becomes empty, so both booster loops then run zero times.
		boosters = boosters ?? new string[0];
		foreach (string booster in boosters)
		{
			// Enum.Parse throws on a name that is not an ItemType member; each booster listed is
			// granted once.
			Items.AddItemNotSentServer((ItemType)System.Enum.Parse(typeof(ItemType), booster), 1);
		}
		foreach (ItemType item in owned ?? new ItemType[0])
		{
			Items.AddItemNotSentServer(item, 1);
		}
		Player.Run(2f);
		Click("TkChooseLevel-0");
		Player.Run(1f);
		foreach (string booster in boosters)
		{
			// Each booster's control name is "LevelItem" followed by its ItemType name, e.g.
			// "LevelItemRandomDestroyer".
			Click("LevelItem" + booster);
		}
		Click("StartButton");
		Player.Run(4f);
		Assert.Equal("Lv_001", Player.LoadedScene);
	}

	static void Click(string name)
	{
		// The failure message names the missing control; the 0.6 s wait lets the click's result
		// show before the next step.
		Assert.True(PlayerInput.Click(name), "no control " + name);
		Player.Run(0.6f);
	}

	static Vector2 Screen(Tile tile)
	{
		// Converts the tile's world position through the main camera into the screen point
		// EasyTouch expects.
		return Camera.main.WorldToScreenPoint(tile.GetPosition());
	}

	/// <summary>Swipes a move the board offers and runs until it has settled.</summary>
	static void Move()
	{
		Tile[] move = Board.tileMerge.FindPotentialMove();
		Assert.NotNull(move);
		EasyTouch.Swipe(Screen(move[0]), Screen(move[1]), 0.1f);
		// The loop keeps stepping while the move runs or while the board is busy in the normal
		// state; a busy board in another state does not hold it, and 1800 frames is the cap.
		for (int frame = 0; frame < 1800 && (Board.inMoveState || (Board.IsBusy() && Board.gameStateEnum == GameStateEnum.None)); frame++) Player.Step();
		Player.Run(0.5f);
	}

	[Fact]
	public void J24TheHudShowsMovesScoreStarMarksAndTheAimAndCountsDownWithEachMove()
	{
		StartLevel();
		string hud = GameRun.Panel("MenuPanel");
		Assert.Contains("\"Moves\"", hud);
		// With the default 22 moves, one Move should change the counter to 21.
		Assert.Contains("\"22\"", hud);
		Assert.Contains("sprite ScoreBar", hud);
		Assert.Contains("button OneStarButton", hud);
		Assert.Contains("button ThreeStarButton", hud);
		Assert.Contains("\"Reach the target score before the moves run out!\"", hud);

		Move();
		hud = GameRun.Panel("MenuPanel");
		Assert.Contains("\"21\"", hud);
		Assert.Contains("\"" + Board.score + "\"", hud);
		Assert.True(Board.score > 0);

		Click("OneStarButton");
		Assert.Contains("\"1000\"", GameRun.Panel("MenuPanel"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ACollectTargetShowsItsCountWhichFallsAsTilesOfItsKindGo()
	{
		GameRun.Start(GameRun.NewSaveFolder());
		Player.Run(0.5f);
		PlayerInput.Click("TouristButton");
		Player.Step();
		// A collect target is written as the numeric item type, then "/200"; the scene is loaded
		// directly rather than from the map.
		ConfigContext.Instance.GetLevelInfoByID("001").levelTarget[ConditionEnum.Collect] = (int)ItemTypeEnum.TileFire + "/200";
		Loader.LoadScene("Lv_001");
		Player.Run(4f);
		Assert.Contains("\"200\"", GameRun.Panel("MenuPanel"));
		Assert.Contains("\"Collect all the targets before the moves run out!\"", GameRun.Panel("MenuPanel"));
		Assert.Contains("sprite TileFire", GameRun.Panel("MenuPanel"));

		// At most five moves, stopping at the first one that collects a fire tile; the shown count
		// is then 200 minus the collected count.
		for (int i = 0; i < 5 && Board.GetCollectedCount(ItemTypeEnum.TileFire) == 0; i++) Move();
		Assert.Contains("\"" + (200 - Board.GetCollectedCount(ItemTypeEnum.TileFire)) + "\"", GameRun.Panel("MenuPanel"));
		Assert.DoesNotContain("\"200\"", GameRun.Panel("MenuPanel"));
	}

	[Fact]
	public void J25ReachingTheScoreOnTheLastMoveWinsWithStarsSavedAndNextOpensTheNextLevel()
	{
		string save = GameRun.NewSaveFolder();
		// One and two stars are certain and three cannot be reached, so the win should show and
		// save exactly 2 stars.
		StartLevel(moves: 2, one: 1, two: 2, three: 100000000, save: save);
		Move();
		// After the first of two moves there is no win panel yet, even though both star scores are
		// already met.
		Assert.Equal("", GameRun.Panel("WinTipsPanel"));
		Assert.False(ConditionManager.Instance.isGameOver);
		Move();
		Player.Run(3f);

		string win = GameRun.Panel("WinTipsPanel");
		Assert.Contains("\"Level 1\"", win);
		Assert.Contains("button WinNextButton", win);
		Assert.Contains("button WinRetryButton", win);
		Assert.Equal(2, win.Split('\n').Count(line => line.Trim() == "sprite Star"));
		PlayerLevelData played = ConfigContext.Instance.GetPlayerInfoByID("001");
		Assert.Equal(2, played.star);
		Assert.True(played.highScore >= Board.score);
		Assert.False(ConfigContext.Instance.GetPlayerInfoByID("002").locked);

		Click("WinNextButton");
		Player.Run(1f);
		Assert.Equal("UITest", Player.LoadedScene);
		Assert.Equal("002", Board.currentID);
		// the map walks the player to level 2, then opens its info: within 6 s of the press
		Player.Run(4.4f);
		Assert.Contains("\"Level 2\"", GameRun.Panel("LevelInfoPanel"));

		// Starts again on the same save to check that star, high score and unlock were written out
		// and read back.
		int highScore = played.highScore;
		GameRun.Start(save);
		Player.Run(0.5f);
		Assert.True(PlayerInput.Click("TouristButton"));
		Player.Step();
		Assert.Equal(2, ConfigContext.Instance.GetPlayerInfoByID("001").star);
		Assert.Equal(highScore, ConfigContext.Instance.GetPlayerInfoByID("001").highScore);
		Assert.False(ConfigContext.Instance.GetPlayerInfoByID("002").locked);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void AHighScoreIsKeptUnlessBeatenAndRetryReopensTheLevelsInfo()
	{
		StartLevel(moves: 1, one: 1);
		// Stored values higher than this run can reach: the win must lower neither and must not
		// show NewHighScore.
		ConfigContext.Instance.GetPlayerInfoByID("001").highScore = 100000000;
		ConfigContext.Instance.GetPlayerInfoByID("001").star = 3;
		Move();
		Player.Run(3f);
		Assert.DoesNotContain("sprite NewHighScore", GameRun.Panel("WinTipsPanel"));
		Assert.Equal(100000000, ConfigContext.Instance.GetPlayerInfoByID("001").highScore);
		Assert.Equal(3, ConfigContext.Instance.GetPlayerInfoByID("001").star);

		Click("WinRetryButton");
		Assert.Contains("\"Level 1\"", GameRun.Panel("LevelInfoPanel"));

		// Lowered so the next win beats it and shows NewHighScore.
		ConfigContext.Instance.GetPlayerInfoByID("001").highScore = 1;
		Click("StartButton");
		Player.Run(4f);
		Assert.Equal("Lv_001", Player.LoadedScene);
		Assert.Equal("", GameRun.Panel("WinTipsPanel"));
		Move();
		Player.Run(3f);
		Assert.Contains("sprite NewHighScore", GameRun.Panel("WinTipsPanel"));
	}

	[Fact]
	public void J26RunningOutOfMovesOffersAContinueThatGoesUnpaidThenGivingUpLosesAndRetryReopensTheInfo()
	{
		StartLevel(moves: 1, one: 100000000);
		Move();
		Player.Run(1f);
		Assert.Contains("button FailureContinueButton", GameRun.Panel("FailureReasonPanel"));
		Assert.Equal("", GameRun.Panel("WinTipsPanel"));

		// An unpaid continue switches the panel to a give-up button and grants no FiveMoreSteps
		// item.
		Click("FailureContinueButton");
		Assert.Contains("button FailureGiveUpButton", GameRun.Panel("FailureReasonPanel"));
		Assert.Equal(0, Items.GetItemCount(ItemType.FiveMoreSteps));

		Click("FailureGiveUpButton");
		Player.Run(1f);
		Assert.True(ConditionManager.Instance.isGameOver);
		Assert.Contains("\"Level 1\"", GameRun.Panel("LoseTipsPanel"));
		Assert.Contains("\"" + Board.score + "\"", GameRun.Panel("LoseTipsPanel"));
		Assert.False(ConfigContext.Instance.GetPlayerInfoByID("001").passed);

		Click("LoseRetryButton");
		Assert.Contains("button StartButton", GameRun.Panel("LevelInfoPanel"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void APaidContinueAddsFiveMovesAndPlayGoesOn()
	{
		StartLevel(moves: 1, one: 100000000);
		Move();
		Player.Run(1f);
		// The paid answer is set only for this click; finally clears it even if the click's
		// assertion fails.
		Billing.answerPaid = true;
		try
		{
			Click("FailureContinueButton");
		}
		finally
		{
			Billing.answerPaid = false;
		}
		Player.Run(1f);
		Assert.Equal("", GameRun.Panel("FailureReasonPanel"));
		// After a paid continue the HUD should show 5 moves, and the test also expects three
		// hammers.
		Assert.Contains("\"5\"", GameRun.Panel("MenuPanel"));
		Assert.Equal(3, Items.GetItemCount(ItemType.Hammer));
		Move();
		Assert.Contains("\"4\"", GameRun.Panel("MenuPanel"));
		Assert.False(ConditionManager.Instance.isGameOver);
	}

	[Fact]
	public void J23ItemsOwnedAreUsedOnTheBoardAndTheirCountFallsATapAgainCancelsAndOneNotOwnedAsksTheStore()
	{
		StartLevel(owned: new[] { ItemType.Hammer, ItemType.Hammer, ItemType.CrossMagicStick, ItemType.HorizontalMagicStick, ItemType.SwappingItem, ItemType.FiveMoreSteps });
		// Two hammers owned: the HUD button lists its name and then the count "2" on indented
		// lines.
		Assert.Contains("button LevelItemHammer\n    \"Hammer\"\n    \"2\"", GameRun.Panel("MenuPanel"));

		Click("LevelItemFiveMoreSteps");
		// 22 + 5 = 27 moves, and the single FiveMoreSteps item is used up.
		Assert.Contains("\"27\"", GameRun.Panel("MenuPanel"));
		Assert.Equal(0, Items.GetItemCount(ItemType.FiveMoreSteps));

		// A second tap on the hammer cancels it, returns to GameStateEnum.None and spends nothing.
		Click("LevelItemHammer");
		Assert.Equal(GameStateEnum.UseHammerItem, Board.gameStateEnum);
		Click("LevelItemHammer");
		Assert.Equal(GameStateEnum.None, Board.gameStateEnum);
		Assert.Equal(2, Items.GetItemCount(ItemType.Hammer));

		Click("LevelItemHammer");
		Tile tile = Board.tileMerge.ReadBoard()[4, 4];
		EasyTouch.Tap(Screen(tile));
		Player.Run(2f);
		Assert.Equal(1, Items.GetItemCount(ItemType.Hammer));
		Assert.Equal(GameStateEnum.None, Board.gameStateEnum);
		Assert.True(Board.score > 0);
		Assert.Contains("button LevelItemHammer\n    \"Hammer\"\n    \"1\"", GameRun.Panel("MenuPanel"));

		int score = Board.score;
		Click("LevelItemCrossMagicStick");
		EasyTouch.Tap(Screen(Board.tileMerge.ReadBoard()[3, 3]));
		Player.Run(3f);
		Assert.Equal(0, Items.GetItemCount(ItemType.CrossMagicStick));
		// At least 600 points (10 × 60) more than before the cross stick was used.
		Assert.True(Board.score >= score + 10 * 60);

		Click("LevelItemHorizontalMagicStick");
		EasyTouch.Tap(Screen(Board.tileMerge.ReadBoard()[2, 2]));
		Player.Run(1f);
		// The horizontal stick is not spent on the tap; its count falls only once HorizontalButton
		// is pressed.
		Assert.Equal(1, Items.GetItemCount(ItemType.HorizontalMagicStick));
		score = Board.score;
		Click("HorizontalButton");
		Player.Run(3f);
		Assert.Equal(0, Items.GetItemCount(ItemType.HorizontalMagicStick));
		Assert.True(Board.score >= score + 5 * 60);

		// The swapping item's line clears at once and scores, and costs no move.
		Click("LevelItemSwappingItem");
		// Taps both tiles of a suggested move 0.2 s apart; moves stays at 0 and no matches are
		// left on the board.
		Tile[] pair = Board.tileMerge.FindPotentialMove();
		score = Board.score;
		EasyTouch.Tap(Screen(pair[0]));
		Player.Run(0.2f);
		EasyTouch.Tap(Screen(pair[1]));
		Player.Run(2f);
		Assert.Equal(0, Items.GetItemCount(ItemType.SwappingItem));
		Assert.True(Board.score >= score + 3 * 60);
		Assert.Equal(0, Board.moves);
		Assert.Empty(Board.tileMerge.FindMatches(Board.tileMerge.ReadBoard(), null));

		// With no swapping item left, the tap still finds the control but leaves the board in its
		// normal state.
		Assert.True(PlayerInput.Click("LevelItemSwappingItem"));
		Player.Run(1f);
		Assert.Equal(GameStateEnum.None, Board.gameStateEnum);
		Assert.Equal(0, Items.GetItemCount(ItemType.SwappingItem));
	}

	[Fact]
	public void AWinMadeByAnItemIsJudgedOnceTheBrokenStonesCellHasRefilled()
	{
		GameRun.Start(GameRun.NewSaveFolder());
		UnityEngine.Random.InitState(1);
		Player.Run(0.5f);
		Assert.True(PlayerInput.Click("TouristButton"));
		Player.Step();
		Items.AddItemNotSentServer(ItemType.Hammer, 1);
		Loader.LoadScene("Lv_004");
		Player.Run(4f);
		// All of level 4's ice and stone is cleared but the cracked stone, which the hammer breaks.
		Board.IncreaseIceCount(Board.GetIceCount());
		Board.IncreaseStoneCount(Board.GetStoneCount() - 1);
		Click("LevelItemHammer");
		EasyTouch.Tap(SceneBootstrap.CellScreenPoint(8, 4));
		Player.Run(5f);
		// The panel and saved high score are expected to be 28 × 120 = 3360 above Board.score as
		// read at this point.
		int won = Board.score + 28 * 120;
		Assert.Contains("\"" + won + "\"", GameRun.Panel("WinTipsPanel"));
		Assert.Equal(won, ConfigContext.Instance.GetPlayerInfoByID("004").highScore);
	}

	[Fact]
	public void WithPayingOffAnItemNotOwnedOpensTheCustomerServiceNotice()
	{
		StartLevel();
		// With paying off, tapping a hammer the player does not own opens the customer service
		// panel instead.
		GameConfigManager.Instance.configData.canPay = false;
		Click("LevelItemHammer");
		Assert.NotEqual("", GameRun.Panel("CustomerServicePanel"));
	}

	[Fact]
	public void BoostersPickedBeforeTheLevelGoOnTheBoardAndLeavingBeforeTheFirstMoveGivesThemAndTheLifeBack()
	{
		StartLevel(save: null, boosters: new[] { "EnergyBallFiveDestroyer", "RandomDestroyer" });
		// Starting with boosters spent one life (5 to 4) and the energy ball, and put a MatchFive
		// tile and a stripe tile on the board.
		Assert.Equal(4, GameManager.Instance().EnergySystem.GetCurrentEnergyCount());
		Assert.Equal(0, Items.GetItemCount(ItemType.EnergyBallFiveDestroyer));
		Assert.Contains(Board.activeTiles, t => t.tileType == TileTypeEnum.MatchFive);
		Assert.Contains(Board.activeTiles, t => t.tileType == TileTypeEnum.SpecialHorizon || t.tileType == TileTypeEnum.SpecialVertical);

		Click("MenuSettingButton");
		Click("MenuExitButton");
		// Back from a game, the map holds its buttons for 2 s, as after a loss.
		Assert.False(PlayerInput.Click("AddCoinButton"));
		Player.Run(1f);
		Assert.Equal("UITest", Player.LoadedScene);
		Assert.Equal(5, GameManager.Instance().EnergySystem.GetCurrentEnergyCount());
		Assert.Equal(1, Items.GetItemCount(ItemType.EnergyBallFiveDestroyer));
		Assert.Equal(1, Items.GetItemCount(ItemType.RandomDestroyer));
		Player.Run(1f);
		Assert.True(PlayerInput.Click("AddCoinButton"));
	}

	[Fact]
	public void J27SettingsSlideOpenMusicAndSoundToggleAndRestartAfterAMoveKeepsTheLifeSpent()
	{
		StartLevel();
		Click("MenuSettingButton");
		// Each toggle is pressed twice, so both music and sound end up unmuted.
		Click("MenuMusicButton");
		Assert.True(SoundManager.IsMusicMuted());
		Assert.False(GameManager.Instance().GetPlayerSetting().musicEnable);
		Click("MenuSoundButton");
		Assert.True(SoundManager.IsSFXMuted());
		Click("MenuMusicButton");
		Assert.False(SoundManager.IsMusicMuted());
		Click("MenuSoundButton");

		Click("MenuCancelButton");
		Move();
		Click("MenuSettingButton");
		// Replaying after a move returns to the map's level info and keeps the spent life, at 4.
		Click("MenuReplayButton");
		Player.Run(4f);
		Assert.Equal("UITest", Player.LoadedScene);
		Assert.Contains("\"Level 1\"", GameRun.Panel("LevelInfoPanel"));
		Assert.Equal(4, GameManager.Instance().EnergySystem.GetCurrentEnergyCount());
		Assert.False(ConditionManager.Instance.isGameOver);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ATimedLevelShowsItsClockAndIsJudgedOnlyWhenTheTimeIsUp()
	{
		GameRun.Start(GameRun.NewSaveFolder());
		Player.Run(0.5f);
		PlayerInput.Click("TouristButton");
		Player.Step();
		// A 6 s clock: there is no failure panel at 3 s, and by 7 s the clock reads 0 and the
		// give-up panel is showing.
		ConfigContext.Instance.GetLevelInfoByID("005").levelTarget[ConditionEnum.Timed] = "6";
		Loader.LoadScene("Lv_005");
		Player.Run(3f);
		Assert.Contains("\"Time\"", GameRun.Panel("MenuPanel"));
		Assert.Contains("\"Reach the target score before the time runs out!\"", GameRun.Panel("MenuPanel"));
		Assert.Equal("", GameRun.Panel("FailureReasonPanel"));
		Player.Run(4f);
		Assert.Contains("\"0\"", GameRun.Panel("MenuPanel"));
		Assert.Contains("button FailureGiveUpButton", GameRun.Panel("FailureReasonPanel"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void OutOfMovesWithFiveMoreStepsOwnedOffersToUseThemAndClosingTheOfferLoses()
	{
		// Owning FiveMoreSteps replaces the failure panel with an offer; using one leaves one item
		// and 5 moves, and closing the second offer loses without spending it.
		StartLevel(moves: 1, one: 100000000, owned: new[] { ItemType.FiveMoreSteps, ItemType.FiveMoreSteps });
		Move();
		Player.Run(1f);
		Assert.Equal("", GameRun.Panel("FailureReasonPanel"));
		Click("UseButton");
		Player.Run(1f);
		Assert.Equal(1, Items.GetItemCount(ItemType.FiveMoreSteps));
		Assert.Contains("\"5\"", GameRun.Panel("MenuPanel"));
		Assert.False(ConditionManager.Instance.inUsingItem);

		for (int i = 0; i < 5; i++) Move();
		Player.Run(1f);
		Click("SureUseCloseButton");
		Player.Run(1f);
		Assert.True(ConditionManager.Instance.isGameOver);
		Assert.Contains("button LoseRetryButton", GameRun.Panel("LoseTipsPanel"));
		Assert.Equal(1, Items.GetItemCount(ItemType.FiveMoreSteps));
	}
}

/// <summary>A level won online is reported to the game server stand-in with the items it used.</summary>
public class HudServerTests : System.IDisposable
{
	/// <summary>
	/// A server folder under a fresh temp path; the test reads players/&lt;uid&gt;.json from it.
	/// </summary>
	readonly string serverFolder = System.IO.Path.Combine(GameRun.NewSaveFolder(), "server");
	readonly GameServer server;

	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own server on a free port,
	/// which Dispose stops.
	/// </summary>
	public HudServerTests() { server = GameServer.Start(GameServer.FreePort(), serverFolder); }
	public void Dispose() { server.Stop(); }

	[Fact]
	public void AWinIsReportedToTheServerWithItsStarsAndScore()
	{
		string save = GameRun.OnlineSave(server.Port);
		GameRun.Start(save);
		Player.Run(0.5f);
		Assert.True(PlayerInput.Click("TouristButton"));
		Player.Run(0.5f);
		Assert.True(ConnectionManager.Instance.connectServerSuc);
		LevelInfoData level = ConfigContext.Instance.GetLevelInfoByID("001");
		level.levelTarget[ConditionEnum.Moves] = "1";
		level.starStage[0].starScore = 1;
		// Two energy balls bought; one picked as a booster and given back by leaving before the first move, then used in a win.
		GameManager.Instance().ItemSystem.AddItemForConsumption(ItemType.EnergyBallFiveDestroyer, 2);
		TileGameManager.Instance.itemDataList.Add(new ItemData { itemID = 11 });
		// The first pass loads the level and leaves it through the settings menu; the second pass
		// breaks out after loading and plays.
		for (int start = 0; start < 2; start++)
		{
			Loader.LoadScene("Lv_001");
			Player.Run(4f);
			if (start == 1) break;
			PlayerInput.Click("MenuSettingButton");
			Player.Run(0.6f);
			PlayerInput.Click("MenuExitButton");
			Player.Run(1f);
		}
		Tile[] move = TileGameManager.Instance.tileMerge.FindPotentialMove();
		EasyTouch.Swipe(Camera.main.WorldToScreenPoint(move[0].GetPosition()), Camera.main.WorldToScreenPoint(move[1].GetPosition()), 0.1f);
		Player.Run(5f);

		Assert.True(ConditionManager.Instance.isGameOver);
		// The record's file name is "dev-" plus the device identifier; its star and score must
		// match what was saved locally.
		string uid = "dev-" + SystemInfo.deviceUniqueIdentifier;
		var record = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(serverFolder, "players", uid + ".json")));
		Assert.Equal(ConfigContext.Instance.GetPlayerInfoByID("001").star, (int)record["levels"]["1"]["star"]);
		Assert.Equal(ConfigContext.Instance.GetPlayerInfoByID("001").highScore, (int)record["levels"]["1"]["score"]);
		Assert.Equal(1, GameManager.Instance().ItemSystem.GetItemCount(ItemType.EnergyBallFiveDestroyer));
		Assert.Equal(1, (int)record["items"]["11"]);
	}
}
