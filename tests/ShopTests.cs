/*
 * Drives the game through its panels as a player would and checks coin, item and life counts, plus
 * the text dumps GameRun.Panel returns for each panel. Most tests start a guest with EnterMap and
 * open a panel through PanelController with a WindowInfo whose parentPanel is MapPanel. Controls
 * are tapped by name with Click, which fails when no such control exists and then runs one second.
 * Billing.answerPaid is static and decides whether a purchase is answered as paid. Tests that set
 * it put it back to false in a finally block, so later tests get unpaid answers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level info, lives, the shop, the backpack and ad removal (issue 7). Until the map's tap
/// is in, each test opens the panel the map would open, with the WindowInfo it would pass.</summary>
public class ShopTests
{
	/// <summary>
	/// These properties read GameManager on every use, so after a restart they reach the running
	/// game's systems.
	/// </summary>
	static ItemSystem Items { get { return GameManager.Instance().ItemSystem; } }
	static EnergySystem Lives { get { return GameManager.Instance().EnergySystem; } }

	/// <summary>A new guest on the map.</summary>
	static void EnterMap(string save = null)
	{
		// Without a save, each call makes a new folder and so a new guest. Passing a save restarts
		// the same guest.
		GameRun.Start(save ?? GameRun.NewSaveFolder());
		Player.Run(0.5f);
		Assert.True(PlayerInput.Click("TouristButton"));
		Player.Step();
		Assert.Equal("UITest", Player.LoadedScene);
	}

	static void Open(UIPanelEnum panel, string id = null)
	{
		// id is a three-digit level id, left null for panels that need no level.
		WindowInfo info = new WindowInfo();
		info.id = id;
		info.parentPanel = UIPanelEnum.MapPanel;
		PanelController.DisplayPanel(panel, info);
		Player.Run(1f);
	}

	static void Click(string name)
	{
		// The message names the control that was not found.
		Assert.True(PlayerInput.Click(name), "no control " + name);
		Player.Run(1f);
	}

	[Fact]
	public void LevelInfoShowsTheLevelAndItsBoostersAndPlaySpendsOneLifeAndLoadsTheLevel()
	{
		EnterMap();
		// Level 002 gets a 4200 high score and 2 stars before its panel opens. Level 001,
		// untouched, must show no star sprite.
		ConfigContext.Instance.GetPlayerInfoByID("002").highScore = 4200;
		ConfigContext.Instance.GetPlayerInfoByID("002").star = 2;
		Open(UIPanelEnum.LevelInfoPanel, "001");
		Assert.DoesNotContain("sprite Star", GameRun.Panel("LevelInfoPanel"));
		Open(UIPanelEnum.LevelInfoPanel, "002");

		string info = GameRun.Panel("LevelInfoPanel");
		Assert.Contains("\"Level 2\"", info);
		Assert.Contains("\"4200\"", info);
		// Split length minus one counts occurrences, here 2 star sprites. "5" and "Full" are the
		// lives display.
		Assert.Equal(2, info.Split("sprite Star").Length - 1);
		Assert.Contains("\"5\"", info);
		Assert.Contains("\"Full\"", info);
		Assert.Contains("button LevelItemEnergyBallFiveDestroyer", info);
		Assert.Contains("\"Energy Ball\"", info);
		Assert.Contains("button LevelItemRaiseTenPerDestroyer", info);

		// Starting spends one life, so 5 becomes 4, and loads Lv_002.
		Click("StartButton");
		Player.Run(1f);

		Assert.Equal("Lv_002", Player.LoadedScene);
		Assert.Equal("002", TileGameManager.Instance.currentID);
		Assert.Equal(4, Lives.GetCurrentEnergyCount());
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ABoosterNotOwnedIsBoughtWithCoinsThenTappingItPicksItForTheLevel()
	{
		EnterMap();
		// With 120 coins the 50-coin booster leaves 70 and one RandomDestroyer. The second tap
		// picks it, and the level starts with item id 12.
		Items.AddCoin(120);
		Open(UIPanelEnum.LevelInfoPanel, "001");

		Click("LevelItemRandomDestroyer");
		string buy = GameRun.Panel("SureBuyPanel");
		Assert.Contains("\"Random Blast\"", buy);
		Assert.Contains("\"50\"", buy);
		Assert.DoesNotContain("MoreLivesButton", buy);
		Click("SureBuyButton");

		Assert.Equal(70, Items.GetAllCoin());
		Assert.Equal(1, Items.GetItemCount(ItemType.RandomDestroyer));
		Assert.False(PanelController.HasPanelOpened(UIPanelEnum.SureBuyPanel));
		Click("LevelItemRandomDestroyer");
		Click("StartButton");
		Player.Run(1f);
		Assert.Equal(12, TileGameManager.Instance.itemDataList.Single().itemID);
		Assert.Equal("Lv_001", Player.LoadedScene);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void WithNoLivesPlayOffersALifeItemOwnedAndUsingItStartsTheLevel()
	{
		EnterMap();
		// Removing 5 lives leaves none, and two FiveMoreLife items are in hand.
		Lives.RemoveEnergy(5);
		Items.AddItemNotSentServer(ItemType.FiveMoreLife, 2);
		Open(UIPanelEnum.LevelInfoPanel, "001");

		Click("StartButton");
		Assert.Contains("\"5 Lives\"", GameRun.Panel("SureUsePanel"));
		Assert.NotEqual("Lv_001", Player.LoadedScene);
		// A second tap before the panel has slid out uses nothing more.
		Assert.True(PlayerInput.Click("UseButton"));
		Assert.True(PlayerInput.Click("UseButton"));
		Player.Run(2f);

		Assert.Equal("Lv_001", Player.LoadedScene);
		Assert.Equal(4, Lives.GetCurrentEnergyCount());
		Assert.Equal(1, Items.GetItemCount(ItemType.FiveMoreLife));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void ReopenedForALevelWithFewerOrMoreBoostersTheLevelInfoShowsThatLevelsOnly()
	{
		EnterMap();
		// Level 002 is given only booster 12. Opening 002 before 001 checks that 001 shows its own
		// 3 boosters, and reopening 002 shows just RandomDestroyer.
		ConfigContext.Instance.GetLevelInfoByID("002").pushItems = new System.Collections.Generic.List<int> { 12 };
		Open(UIPanelEnum.LevelInfoPanel, "002");
		Open(UIPanelEnum.LevelInfoPanel, "001");
		Assert.Equal(3, GameRun.Panel("LevelInfoPanel").Split("button LevelItem").Length - 1);

		Open(UIPanelEnum.LevelInfoPanel, "002");
		string info = GameRun.Panel("LevelInfoPanel");
		Assert.Equal(1, info.Split("button LevelItem").Length - 1);
		Assert.Contains("button LevelItemRandomDestroyer", info);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void FiveLivesBoughtWithCoinsFromTheLevelsMenuAreGranted()
	{
		EnterMap();
		Items.AddCoin(50);
		// The level scene is loaded directly, and the purchase is made with parentPanel MenuPanel
		// as the level menu would. 50 coins becoming 10 puts the five-life item at 40.
		Loader.LoadScene("Lv_001");
		Player.Run(1f);
		WindowInfo info = new WindowInfo();
		info.parentPanel = UIPanelEnum.MenuPanel;
		info.shopTypeEnum = ShopTypeEnum.Item;
		info.itemType = ItemType.FiveMoreLife;
		Items.BuyItem(info);
		Player.Run(1f);

		Click("SureBuyButton");
		Assert.Equal(10, Items.GetAllCoin());
		Assert.Equal(1, Items.GetItemCount(ItemType.FiveMoreLife));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void WithNoLivesAndNoLifeItemPlayOffersLivesForCoinsFriendsAndAHigherCap()
	{
		EnterMap();
		Lives.RemoveEnergy(5);
		Items.AddCoin(200);
		// Setting connectFacebookSuc without signing in is what brings the ask-friend button.
		ConnectionManager.Instance.connectFacebookSuc = true;
		Open(UIPanelEnum.LevelInfoPanel, "001");

		Click("StartButton");
		string noLives = GameRun.Panel("SureBuyPanel");
		// The price reads "x 78". Only the "29:5" prefix of the countdown is checked, because
		// seconds pass while the test runs. No plain buy button is offered.
		Assert.Contains("\"x 78\"", noLives);
		Assert.Contains("\"29:5", noLives);
		Assert.Contains("button SureBuyAskFriendButton", noLives);
		Assert.DoesNotContain("button SureBuyButton", noLives);

		Click("SureBuyAskFriendButton");
		Assert.True(PanelController.HasPanelOpened(UIPanelEnum.AskRequestPanel));
		Click("AskCloseButton");
		Click("SureBuyCloseButton");
		Assert.False(PanelController.HasPanelOpened(UIPanelEnum.SureBuyPanel));

		Click("StartButton");
		// Raising the cap costs 100, so 200 becomes 100, and the cap becomes 6.
		Click("AddLifeSizeButton");
		Assert.Contains("\"Keep up to 6 lives\"", GameRun.Panel("AddLifeForeverPanel"));
		Click("AddLifeForeverBuyButton");
		Assert.Equal(6, Lives.GetCurrentEnergySize());
		Assert.Equal(100, Items.GetAllCoin());

		Click("StartButton");
		// More lives cost 78, so 100 becomes 22. The level starts with 28 lives left after
		// spending one.
		Click("MoreLivesButton");
		Player.Run(1f);
		Assert.Equal(22, Items.GetAllCoin());
		Assert.Equal(28, Lives.GetCurrentEnergyCount());
		Assert.Equal("Lv_001", Player.LoadedScene);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void LivesComeBackOneAnIntervalUpToTheCapWithACountdownAndAfterARestart()
	{
		string save = GameRun.NewSaveFolder();
		EnterMap(save);
		Assert.True(ConfigContext.Instance.configFiles.WaitTime.lifeRecoverSeconds > 0);
		// The interval is cut to 120 s at runtime and 3 lives are removed, leaving 2. After 59 s,
		// 61 s remain and the panel reads "01:00". After 61 more seconds there are 3 lives.
		// Another 250 s covers two intervals and reaches the cap of 5, shown as "Full".
		int interval = ConfigContext.Instance.configFiles.WaitTime.lifeRecoverSeconds = 120;
		Lives.RemoveEnergy(3);
		Open(UIPanelEnum.LevelInfoPanel, "001");

		Player.Run(interval - 61);
		Assert.Equal(2, Lives.GetCurrentEnergyCount());
		Assert.Contains("\"01:00\"", GameRun.Panel("LevelInfoPanel"));
		Player.Run(61);
		Assert.Equal(3, Lives.GetCurrentEnergyCount());
		Assert.Contains("\"3\"", GameRun.Panel("LevelInfoPanel"));

		Player.Run(interval * 2 + 10);
		Assert.Equal(5, Lives.GetCurrentEnergyCount());
		Assert.Contains("\"Full\"", GameRun.Panel("LevelInfoPanel"));

		// Away for 1900 s with 120 s to go: one life of the config's 1800 s comes back.
		Lives.RemoveEnergy(2);
		string account = ConnectionManager.Instance.Account;
		// EnergySavedAt is a seconds timestamp stored as a string under the account. Moving it
		// back 1900 s makes the restart count 1900 s away, and the restart reloads the config's
		// 1800 s interval.
		long savedAt = long.Parse(EasySaveManager.LoadString(account, "PlayerInfo", "EnergySavedAt"));
		EasySaveManager.SaveString((savedAt - 1900).ToString(), account, "PlayerInfo", "EnergySavedAt");
		EnterMap(save);
		Assert.Equal(1800, ConfigContext.Instance.configFiles.WaitTime.lifeRecoverSeconds);
		Assert.Equal(4, Lives.GetCurrentEnergyCount());
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheCoinTabListsThePacksAndAnUnpaidPurchaseGrantsNothing()
	{
		EnterMap();
		// With 5 coins and unpaid billing, tapping a pack grants nothing and the shop still shows
		// 5. The coin tab lists neither Remove Ads nor items.
		Items.AddCoin(5);
		Open(UIPanelEnum.BackpackPanel);
		Click("MoreButton");

		string shop = GameRun.Panel("ShopPanel");
		Assert.Contains("\"100 Coins\"", shop);
		Assert.Contains("\"$9.99\"", shop);
		Assert.DoesNotContain("Remove Ads", shop);
		Assert.DoesNotContain("\"Hammer\"", shop);
		Click("CoinComponent1");

		Assert.Equal(5, Items.GetAllCoin());
		Assert.Contains("\"5\"", GameRun.Panel("ShopPanel"));
		Click("CoinComponent2");
		Assert.Equal(5, Items.GetAllCoin());
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void TheItemTabBuysWithCoinsAndTooFewCoinsLeadToTheCoinTab()
	{
		EnterMap();
		// 40 coins buy a Hammer, leaving 10 coins with a Hammer count of 3. A second try with 10
		// coins changes nothing, closes the shop and shows a tip whose yes button opens the coin
		// tab.
		Items.AddCoin(40);
		Open(UIPanelEnum.BackpackPanel);
		Click("MoreButton");
		Click("ItemTab");
		Assert.Contains("\"Hammer\"", GameRun.Panel("ShopPanel"));

		Click("ItemComponent3");
		Assert.Contains("\"Hammer\"", GameRun.Panel("SureBuyPanel"));
		Click("SureBuyButton");
		Assert.Equal(10, Items.GetAllCoin());
		Assert.Equal(3, Items.GetItemCount(ItemType.Hammer));
		Assert.Contains("\"10\"", GameRun.Panel("ShopPanel"));

		Click("ItemComponent3");
		Click("SureBuyButton");
		Assert.Equal(10, Items.GetAllCoin());
		Assert.Equal(3, Items.GetItemCount(ItemType.Hammer));
		Assert.False(PanelController.HasPanelOpened(UIPanelEnum.ShopPanel));
		Click("TipsYesButton");
		Assert.Contains("\"100 Coins\"", GameRun.Panel("ShopPanel"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void CoinsNeverGoBelowZero()
	{
		EnterMap();
		// 30 minus 78 gives 0. The second EnterMap uses a new save folder, so it checks that a new
		// guest also starts at 0.
		Items.AddCoin(30);
		Items.RemoveCoin(78);
		Assert.Equal(0, Items.GetAllCoin());
		EnterMap();
		Assert.Equal(0, Items.GetAllCoin());
	}

	[Fact]
	public void TheBackpackListsItemsOwnedAndALifeItemAddsLivesUnlessTheyAreFull()
	{
		EnterMap();
		// The backpack gets two 29-life items and 3 Hammers, and Hammer must be listed before "5
		// Lives".
		Items.AddItemNotSentServer(ItemType.TwityNineMoreLife, 2);
		Items.AddItemNotSentServer(ItemType.Hammer, 3);
		Open(UIPanelEnum.BackpackPanel);

		string backpack = GameRun.Panel("BackpackPanel");
		Assert.Contains("\"29 Lives\"", backpack);
		Assert.Contains("\"2\"", backpack);
		Assert.True(backpack.IndexOf("Hammer") < backpack.IndexOf("5 Lives"));

		// With lives full at 5, using the item consumes nothing. After removing one life, using it
		// gives 4 + 29 = 33 and leaves 1 item.
		Click("LevelItemTwityNineMoreLife");
		Click("UseButton");
		Assert.Equal(2, Items.GetItemCount(ItemType.TwityNineMoreLife));
		Assert.Equal(5, Lives.GetCurrentEnergyCount());
		Assert.Contains("\"Your lives are full.\"", GameRun.Panel("SureUsePanel"));

		Click("SureUseCloseButton");
		Lives.RemoveEnergy(1);
		Click("LevelItemTwityNineMoreLife");
		Click("UseButton");
		Assert.Equal(1, Items.GetItemCount(ItemType.TwityNineMoreLife));
		Assert.Equal(33, Lives.GetCurrentEnergyCount());
		Assert.Contains("\"1\"", GameRun.Panel("BackpackPanel"));
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void RemoveAdsAnswersUnpaidAndARestoreFindsNothingSoAdsStayOn()
	{
		EnterMap();
		Open(UIPanelEnum.RemoveAdsPanel);

		// Unpaid billing keeps ads on, and a restore finds nothing.
		Click("RemoveButton");
		Assert.Contains("\"The purchase did not go through.\"", GameRun.Panel("RemoveAdsPanel"));
		Assert.True(ConnectionManager.Instance.advEnabled);
		Click("RestoreButton");
		Assert.Contains("\"No purchase to restore.\"", GameRun.Panel("RemoveAdsPanel"));
		Assert.True(ConnectionManager.Instance.advEnabled);
		Assert.Empty(Player.Errors);
	}

	[Fact]
	public void APaidPurchaseRemovesAdsAndARestoreFindsIt()
	{
		try
		{
			// The second EnterMap uses a new save, yet the restore still finds the paid purchase
			// and keeps ads off.
			Billing.answerPaid = true;
			EnterMap();
			Open(UIPanelEnum.RemoveAdsPanel);
			Click("RemoveButton");
			Assert.False(ConnectionManager.Instance.advEnabled);

			EnterMap();
			Open(UIPanelEnum.RemoveAdsPanel);
			Click("RestoreButton");
			Assert.Contains("\"Your purchases are restored.\"", GameRun.Panel("RemoveAdsPanel"));
			Assert.False(ConnectionManager.Instance.advEnabled);
		}
		finally
		{
			Billing.answerPaid = false;
		}
	}

	[Fact]
	public void SignedInTheLevelInfoShowsTheLevelsLeaderboardAndAPaidCoinPackIsCredited()
	{
		// This test runs its own server and stops it in finally. After the social login, the
		// record is edited to give level 1 a score of 900, which the level's leaderboard must show
		// with a name.
		string folder = System.IO.Path.Combine(GameRun.NewSaveFolder(), "server");
		GameServer server = GameServer.Start(GameServer.FreePort(), folder);
		try
		{
			Billing.answerPaid = true;
			string save = GameRun.OnlineSave(server.Port, true);
			GameRun.Start(save);
			Player.Run(0.5f);
			Assert.True(PlayerInput.Click("FacebookButton"));
			Player.Run(0.2f);
			string record = System.IO.Path.Combine(folder, "players", "fb-1000001.json");
			System.IO.File.WriteAllText(record, System.IO.File.ReadAllText(record).Replace("\"levels\": {}", "\"levels\": {\"1\":{\"star\":2,\"score\":900}}"));

			Open(UIPanelEnum.LevelInfoPanel, "001");
			string info = GameRun.Panel("LevelInfoPanel");
			Assert.Contains("\"Ann\"", info);
			Assert.Contains("\"900\"", info);

			int coins = Items.GetAllCoin();
			Open(UIPanelEnum.BackpackPanel);
			Click("MoreButton");
			Click("CoinComponent1");
			// A paid pack only has to raise the coins; the amount is not checked.
			Assert.True(Items.GetAllCoin() > coins);
			Assert.Contains("\"Thank you for your purchase!\"", GameRun.Panel("ShopPanel"));
			Assert.Empty(Player.Errors);
		}
		finally
		{
			Billing.answerPaid = false;
			server.Stop();
		}
	}
}
