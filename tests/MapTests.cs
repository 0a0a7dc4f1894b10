/*
 * Plays the map scene end to end: entering as a guest or through the social login, faking level
 * progress, and driving taps, clicks and swipes. It then checks panels, screen text, saved values
 * and the item, energy and social systems. Helpers build the common states: EnterMap for an
 * offline guest, PassLevels for edited progress followed by a map reload, and OnlineSave with
 * EnterMapOnline for runs against a local GameServer fed from a server folder. Tests that start a
 * server stop it in a finally block so the port is released even when an assert fails.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>A new guest on the map, after the map's opening animations.</summary>
    static void EnterMap(string save)
    {
        GameRun.Start(save);
        Player.Run(0.5f);
        Assert.True(PlayerInput.Click("TouristButton"));
        // One Step after the click loads the map scene, as the login tests check, and the extra
        // second covers the map's opening.
        Player.Step();
        Player.Run(1f);
    }

    /// <summary>Progress as after winning levels 001 to last with the stars given; the map is
    /// then entered again.</summary>
    static void PassLevels(int last, int stars = 3)
    {
        LevelData data = ConfigContext.Instance.gameLevelData;
        for (int i = 1; i <= last; i++)
        {
            PlayerLevelData level = ConfigContext.Instance.GetPlayerInfoByID(i.ToString("000"));
            level.passed = true;
            level.locked = false;
            level.star = stars;
        }
        // Both IDs become the last level and newID the one after it. For example, last 3 gives 003
        // and newID 004. When GetNextIDByID returns an empty string, newID stays on the last level
        // instead of going empty.
        data.curPlayID = data.oldPassedID = last.ToString("000");
        string next = ConfigContext.Instance.GetNextIDByID(data.curPlayID);
        data.newID = next == "" ? data.curPlayID : next;
        // Reloading UITest makes the map rebuild from the edited ConfigContext data.
        Loader.LoadScene("UITest");
        Player.Run(1f);
    }

    /// <summary>A save folder whose settings talk to the game server at port, with the social
    /// SDK on when social settings are given.</summary>
    static string OnlineSave(int port, string social = null)
    {
        // The flag tells GameRun.OnlineSave whether to turn the social SDK on, and the social
        // settings themselves go into social.json inside the save folder.
        string save = GameRun.OnlineSave(port, social != null);
        if (social != null) File.WriteAllText(Path.Combine(save, "social.json"), social);
        return save;
    }

    static void EnterMapOnline(string save, string button)
    {
        GameRun.Start(save);
        Player.Run(0.5f);
        Assert.True(PlayerInput.Click(button));
        // Three seconds, against one offline, gives the calls to the local server time to finish
        // before the map is checked.
        Player.Run(3f);
    }

    /// <summary>
    /// The flick test reads the camera's local y to tell whether the map is still gliding and where
    /// it stopped.
    /// </summary>
    static float CameraY { get { return GameObject.Find("tk2dCamera").transform.localPosition.y; } }

    [Fact]
    public void TheMapShowsLevelsAndCloudsAndAnOpenLevelOpensItsPanel()
    {
        EnterMap(GameRun.NewSaveFolder());
        // Two levels at two stars each means the screen should show four Star sprites, level 003
        // open, and six lock sprites, one for each of levels 004 to 009.
        PassLevels(2, 2);
        Player.Run(2f);
        string screen = PlayerInput.Show();
        Assert.Contains("button TkChooseLevel-0", screen);
        Assert.Contains("\"9\"", screen);
        // Splitting on a marker and subtracting one counts how often it occurs in the screen dump.
        // The trailing newline keeps longer sprite names that start with Star out of the count.
        Assert.Equal(4, screen.Split("sprite Star\n").Length - 1);
        Assert.Equal(6, screen.Split("sprite Level_Lock").Length - 1);
        Assert.Contains("\"Area 02\"", screen);
        Assert.Contains("sprite Cloud_Last", screen);

        // A locked level takes no tap; an open one hands the map's input to its level panel.
        Assert.True(PlayerInput.Click("TkChooseLevel-3"));
        Assert.Contains("button TkChooseLevel-2", PlayerInput.Show());
        Assert.True(PlayerInput.Click("TkChooseLevel-2"));
        Assert.DoesNotContain("button TkChooseLevel-", PlayerInput.Show());
    }

    [Fact]
    public void StarsOpenTheLockedAreaWhichStaysOpenAfterQuitting()
    {
        string save = GameRun.NewSaveFolder();
        EnterMap(save);
        // Three levels at three stars give 9 stars, shown as 9/9, so tapping the cloud lock opens
        // area 02 without any purchase.
        PassLevels(3);
        string screen = PlayerInput.Show();
        Assert.Contains("\"9/9\"", screen);
        Assert.True(PlayerInput.Click("CloudLock"));
        // Six seconds lets the unlock finish before area 02's open value and level 004's lock are
        // checked.
        Player.Run(6f);
        Assert.Equal(1, ConfigContext.Instance.GetOpenValueByArea("02"));
        Assert.False(ConfigContext.Instance.GetPlayerInfoByID("004").locked);

        // Leaving through the quit dialog and entering again with the same folder checks that the
        // opened area and newID 004 were saved.
        Assert.True(PlayerInput.Click("QuitButton"));
        Assert.True(PlayerInput.Click("LeaveYesButton"));
        EnterMap(save);
        Assert.Equal(1, ConfigContext.Instance.GetOpenValueByArea("02"));
        Assert.Equal("004", ConfigContext.Instance.gameLevelData.newID);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void WithTooFewStarsTheAreaIsBoughtForEightCoinsOrTheCoinTipShows()
    {
        string save = GameRun.NewSaveFolder();
        EnterMap(save);
        // The first entry creates the guest account, and entering again after writing 10 coins
        // under it makes the game load that balance.
        EasySaveManager.SaveInt(10, ConnectionManager.Instance.Account, "PlayerInfo", "Coins");
        EnterMap(save);
        // Three levels at one star give 3 of the 6 stars the lock asks for, so the buy panel opens
        // instead of the area.
        PassLevels(3, 1);
        Assert.True(PlayerInput.Click("CloudLock"));
        Player.Step();
        Assert.True(PanelController.HasPanelOpened(UIPanelEnum.BuyAreaPanel));
        Assert.Contains("\"3/6\"", PlayerInput.Show());

        Assert.True(PlayerInput.Click("BuyButton"));
        Player.Run(5f);
        // 10 coins less the area's price leaves 2, so the purchase cost 8.
        Assert.Equal(2, GameManager.Instance().ItemSystem.GetAllCoin());
        Assert.Equal(1, ConfigContext.Instance.GetOpenValueByArea("02"));
        Assert.False(PanelController.HasPanelOpened(UIPanelEnum.BuyAreaPanel));
        Assert.False(ConfigContext.Instance.GetPlayerInfoByID("004").locked);
        // The engine's quit message saves the open area.
        Application.Quit();
        EnterMap(save);
        Assert.Equal(1, ConfigContext.Instance.GetOpenValueByArea("02"));
        Assert.Equal(2, GameManager.Instance().ItemSystem.GetAllCoin());

        // Six levels at one star reach the next lock, area 03. With only 2 coins left, the buy
        // button opens the coin tip panel, and nothing is spent or opened.
        PassLevels(6, 1);
        Assert.True(PlayerInput.Click("CloudLock"));
        Player.Step();
        Assert.True(PlayerInput.Click("BuyButton"));
        Player.Step();
        Assert.True(PanelController.HasPanelOpened(UIPanelEnum.TipsforBuyCoinPanel));
        Assert.Equal(0, ConfigContext.Instance.GetOpenValueByArea("03"));
        Assert.Equal(2, GameManager.Instance().ItemSystem.GetAllCoin());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void SettingsSurviveARestartAndQuitAsksFirst()
    {
        string save = GameRun.NewSaveFolder();
        EnterMap(save);
        // Music and notifications are switched off while sound stays on, so the restart can show
        // that each toggle is stored on its own.
        Assert.True(PlayerInput.Click("MusicButton"));
        Assert.True(PlayerInput.Click("NotifyButton"));
        Player.Run(0.5f);
        Assert.Contains("sprite Music_Off", PlayerInput.Show());

        EnterMap(save);
        string screen = PlayerInput.Show();
        Assert.Contains("sprite Music_Off", screen);
        Assert.Contains("sprite Notify_Off", screen);
        Assert.DoesNotContain("sprite Sound_Off", screen);

        Assert.True(PlayerInput.Click("QuitButton"));
        // Declining closes the leave dialog without quitting, while the second attempt checks the
        // dialog's wording and that accepting sets Application.hasQuit.
        Assert.True(PlayerInput.Click("LeaveNoButton"));
        Assert.False(PanelController.HasPanelOpened(UIPanelEnum.SureLeavePanel));
        Assert.False(Application.hasQuit);
        Assert.True(PlayerInput.Click("QuitButton"));
        Assert.Contains("\"Leave the game?\"", PlayerInput.Show());
        Assert.True(PlayerInput.Click("LeaveYesButton"));
        Assert.True(Application.hasQuit);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheServersConfigOpensTheUpdatePromptThenTheDailyPanelAndTheRatePrompt()
    {
        string folder = Path.Combine(GameRun.NewSaveFolder(), "server");
        Directory.CreateDirectory(folder);
        string data = File.ReadAllText(Path.Combine(Application.dataPath, "..", "stubs", "Services", "GameServerData.json"));
        // The stub server data is copied into the server folder, with its null config replaced by
        // one announcing version 2.0 and with toggleRateMe at 1.
        File.WriteAllText(Path.Combine(folder, "data.json"), data.Replace("\"config\": null", "\"config\": {\"version\":\"2.0\",\"device\":\"None\"," +
            "\"store\":\"TestStore\",\"canPay\":\"0\",\"toggleRateMe\":\"1\",\"rate\":\"Universal\"}"));
        GameServer server = GameServer.Start(GameServer.FreePort(), folder);
        try
        {
            // Counting relative to the value before entry keeps the check valid whatever
            // RatePrompt.Asked already held.
            int asked = RatePrompt.Asked.Count;
            EnterMapOnline(OnlineSave(server.Port), "TouristButton");
            // When the server announces a newer version, the update panel comes first, and the
            // daily panel opens only once it is closed.
            Assert.True(PanelController.HasPanelOpened(UIPanelEnum.UpdateVersionPanel));
            Assert.False(PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel));
            Assert.Contains("\"Version 2.0 is out. Please update the game.\"", PlayerInput.Show());
            Assert.Equal(asked + 1, RatePrompt.Asked.Count);
            Assert.True(PlayerInput.Click("UpdateCloseButton"));
            Player.Step();
            Assert.False(PanelController.HasPanelOpened(UIPanelEnum.UpdateVersionPanel));
            Assert.True(PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel));
            Assert.Empty(Player.Errors);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void AfterTheLastLevelTheClearanceScreenShows()
    {
        EnterMap(GameRun.NewSaveFolder());
        PassLevels(9);
        // With all nine levels passed, currentID on 009 and isNewStart true, reloading the map is
        // expected to bring up the clearance panel.
        TileGameManager.Instance.currentID = "009";
        TileGameManager.Instance.isNewStart = true;
        Loader.LoadScene("UITest");
        Player.Run(2f);
        Assert.True(PanelController.HasPanelOpened(UIPanelEnum.ClearancePanel));
        Assert.Contains("\"You have passed every level!\"", PlayerInput.Show());
        Assert.True(PlayerInput.Click("ClearanceCloseButton"));
        Player.Run(1f);
        Assert.False(PanelController.HasPanelOpened(UIPanelEnum.ClearancePanel));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AFlickGlidesAndStopsAtTheMapsEndAndATapStopsTheGlide()
    {
        EnterMap(GameRun.NewSaveFolder());
        float bottom = CameraY;
        // Dragging from y 660 to 300 in 0.2 seconds is a flick, and a camera y that is still
        // rising 0.1 seconds after release shows the map gliding on.
        EasyTouch.Swipe(new Vector2(320f, 660f), new Vector2(320f, 300f), 0.2f);
        float released = CameraY;
        Player.Run(0.1f);
        Assert.True(CameraY > released);

        // A tap during the glide must stop the camera where it is and must not open a level panel.
        EasyTouch.Tap(new Vector2(320f, 480f));
        float tapped = CameraY;
        Player.Run(1f);
        Assert.Equal(tapped, CameraY);
        Assert.False(PanelController.HasPanelOpened(UIPanelEnum.LevelInfoPanel));

        // Five more flicks would carry far past the top, yet the camera must settle no higher than
        // the last level's button and still above where it began.
        for (int i = 0; i < 5; i++) EasyTouch.Swipe(new Vector2(320f, 660f), new Vector2(320f, 300f), 0.2f);
        Player.Run(2f);
        float top = GameObject.Find("TkChooseLevel-8").transform.localPosition.y;
        Assert.True(CameraY <= top && CameraY > bottom);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheFirstMapVisitOfADayGivesTheDailyGiftOnce()
    {
        // The server folder is new and holds no player file, so this entry is the player's first
        // visit.
        GameServer server = GameServer.Start(GameServer.FreePort(), Path.Combine(GameRun.NewSaveFolder(), "server"));
        try
        {
            string save = OnlineSave(server.Port);
            EnterMapOnline(save, "TouristButton");
            Assert.True(PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel));
            // The first gift the connection lists is expected in the backpack with its full count.
            GiftData gift = ConnectionManager.Instance.GiftInfoList[0].giftData;
            ItemType item = GameManager.Instance().ItemSystem.GetItemTypeByID(gift.giftID);
            Assert.Equal(gift.giftCount, GameManager.Instance().ItemSystem.GetItemCount(item));
            Assert.Contains("sprite Daily_hasGift", PlayerInput.Show());
            Assert.DoesNotContain("sprite Loading", PlayerInput.Show());
            Assert.True(PlayerInput.Click("DailyCloseButton"));
            Player.Run(1f);
            Assert.False(PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel));

            // A second entry with the same save on the same day must neither reopen the panel nor
            // add the gift again.
            EnterMapOnline(save, "TouristButton");
            Assert.False(PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel));
            Assert.Equal(gift.giftCount, GameManager.Instance().ItemSystem.GetItemCount(item));
            Assert.Empty(Player.Errors);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ADailyRewardFailureClosesThePanelAndShowsTheTimeOutToast()
    {
        GameServer server = GameServer.Start(GameServer.FreePort(), Path.Combine(GameRun.NewSaveFolder(), "server"));
        GameRun.Start(OnlineSave(server.Port));
        Player.Run(0.5f);
        Assert.True(PlayerInput.Click("TouristButton"));
        // Stopping the server 0.2 seconds after the guest click leaves the daily reward
        // unanswered. The panel is still open at 1.5 seconds and should close with the time-out
        // toast a second later.
        Player.Run(0.2f);
        server.Stop();
        Player.Run(1.5f);
        Assert.True(PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel));
        Player.Run(1f);
        Assert.False(PanelController.HasPanelOpened(UIPanelEnum.DailyLandingPanel));
        Assert.Contains("\"The server did not answer in time.\"", PlayerInput.Show());
        // hasGettedGift stays false, so the failed claim is not recorded as received.
        Assert.False(TileGameManager.Instance.hasGettedGift);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ALevelGiftShowsItsMarkerAndIsClaimedIntoTheBackpack()
    {
        string folder = Path.Combine(GameRun.NewSaveFolder(), "server");
        GameServer server = GameServer.Start(GameServer.FreePort(), folder);
        try
        {
            // The guest's server profile is the file named dev- plus the device's unique id, so
            // the guest login below picks up this player.
            string uid = "dev-" + SystemInfo.deviceUniqueIdentifier;
            Directory.CreateDirectory(Path.Combine(folder, "players"));
            // Only level 1 is won, and today's UTC date is already listed under daily. The map is
            // expected to put the gift marker on level 003 alone.
            File.WriteAllText(Path.Combine(folder, "players", uid + ".json"), "{\"uid\":\"" + uid + "\",\"openid\":\"\",\"coin\":0,\"items\":{},\"area_lock\":\"1_1\",\"areakey\":0,\"rmads\":0," +
                "\"levels\":{\"1\":{\"star\":3,\"score\":5000}},\"daily\":[\"" + System.DateTime.UtcNow.ToString("yyyy-MM-dd") + "\"],\"levelpackage\":[]}");
            EnterMapOnline(OnlineSave(server.Port), "TouristButton");
            Assert.Contains("sprite Level_Gift", PlayerInput.Show());
            Assert.Equal(new[] { "003" }, TileGameManager.Instance.giftLevelIds);

            // Level 002 is won: the game goes back to the map with level 003 newly open.
            PlayerLevelData won = ConfigContext.Instance.GetPlayerInfoByID("002");
            won.passed = true;
            won.star = 2;
            LevelData data = ConfigContext.Instance.gameLevelData;
            data.curPlayID = data.oldPassedID = "002";
            data.newID = "003";
            // On return from the game, the map is expected to open the gift panel with two items,
            // each credited with its conbinQuantity, and to drop the level marker.
            TileGameManager.Instance.isBackFromGame = true;
            Loader.LoadScene("UITest");
            Player.Run(1f);

            Assert.True(PanelController.HasPanelOpened(UIPanelEnum.GiftPanel));
            Assert.Equal(2, TileGameManager.Instance.levelgiftList.Count);
            foreach (ItemProperty gift in TileGameManager.Instance.levelgiftList)
                Assert.Equal(gift.conbinQuantity, GameManager.Instance().ItemSystem.GetItemCount(GameManager.Instance().ItemSystem.GetItemTypeByID(gift.id)));
            Assert.Contains("\"x1\"", PlayerInput.Show());
            Assert.DoesNotContain("sprite Level_Gift", PlayerInput.Show());
            Assert.True(PlayerInput.Click("GiftCloseButton"));
            Assert.False(PanelController.HasPanelOpened(UIPanelEnum.GiftPanel));
            Assert.Empty(Player.Errors);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void FriendsStandOnTheirLevelsShowTheirNamesOnATapAndTheirRequestsAreAcceptedFromTheMail()
    {
        string folder = Path.Combine(GameRun.NewSaveFolder(), "server");
        GameServer server = GameServer.Start(GameServer.FreePort(), folder);
        try
        {
            // A second player file ties Bob's social id 1000002 to a win on level 5, which is
            // where his marker is expected.
            File.WriteAllText(Path.Combine(folder, "players", "fb-1000002.json"), "{\"uid\":\"fb-1000002\",\"openid\":\"1000002\",\"levels\":{\"5\":{\"star\":3,\"score\":5000}}}");
            // Ann's social settings list Bob as a friend and two requests from him: a life sent to
            // her and a key asked of her.
            string save = OnlineSave(server.Port, "{\"id\":\"1000001\",\"name\":\"Ann\",\"friends\":[{\"id\":\"1000002\",\"name\":\"Bob\"}]," +
                "\"requests\":[{\"id\":\"r1\",\"from\":\"1000002\",\"data\":\"Send:Life\"},{\"id\":\"r2\",\"from\":\"1000002\",\"data\":\"Ask:Key\"}]}");
            EnterMapOnline(save, "FacebookButton");
            PlayerInput.Click("DailyCloseButton");
            Player.Run(1f);
            // Lives are read after the daily panel closes, so accepting Bob's life can be checked
            // as exactly one more.
            int lives = GameManager.Instance().EnergySystem.GetCurrentEnergyCount();

            Assert.Contains("sprite Player_Friend", PlayerInput.Show());
            // Tapping the marker on level 005 shows Bob's name in the map panel, and a tap
            // elsewhere hides it again.
            Assert.True(PlayerInput.Click("PlayerPosParent-005"));
            Assert.Contains("\"Bob\"", GameRun.Panel("MapPanel"));
            EasyTouch.Tap(new Vector2(320f, 480f));
            Player.Run(0.5f);
            Assert.DoesNotContain("\"Bob\"", GameRun.Panel("MapPanel"));

            Assert.True(PlayerInput.Click("MailButton"));
            string screen = PlayerInput.Show();
            Assert.Contains("\"Bob sent you a life.\"", screen);
            Assert.Contains("\"Bob asks you for a key.\"", screen);
            // Counts the buttons whose names begin with AcceptButton: one per request, with no
            // close button beside them.
            Assert.Equal(2, screen.Split("button ").Count(part => part.StartsWith("AcceptButton")));
            Assert.DoesNotContain("_closeButton", screen);
            Assert.True(PlayerInput.Click("AcceptButton"));
            Player.Step();
            // Accepting the life adds one life, and accepting the key request answers Bob with
            // Send:Key through the social SDK. No requests are left after that.
            Assert.True(PlayerInput.Click("AcceptButton"));
            Player.Step();
            Assert.Equal(lives + 1, GameManager.Instance().EnergySystem.GetCurrentEnergyCount());
            Assert.Contains("1000002:Send:Key", SocialSdk.Sent);
            Assert.Equal("", SocialSdk.Requests());
            Assert.DoesNotContain("AcceptButton", PlayerInput.Show());
            Assert.Empty(Player.Errors);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void AskingFriendsForAKeySendsTheRequestThroughTheSocialPlatform()
    {
        GameServer server = GameServer.Start(GameServer.FreePort(), Path.Combine(GameRun.NewSaveFolder(), "server"));
        try
        {
            EnterMapOnline(OnlineSave(server.Port, "{\"id\":\"1000001\",\"name\":\"Ann\",\"friends\":[{\"id\":\"1000002\",\"name\":\"Bob\"}],\"requests\":[]}"), "FacebookButton");
            PlayerInput.Click("DailyCloseButton");
            Player.Run(1f);
            // One star on each of three levels is too few for the area lock, so the cloud opens
            // the buy panel with its ask-friend option.
            PassLevels(3, 1);
            Assert.True(PlayerInput.Click("CloudLock"));
            Assert.True(PlayerInput.Click("AskFriendButton"));
            Assert.Contains("\"Ask your friends for a key?\"", PlayerInput.Show());
            // The request is expected to reach Bob as Ask:Key, and the ask panel then closes back
            // onto the buy panel.
            Assert.True(PlayerInput.Click("AskButton"));
            Assert.Contains("1000002:Ask:Key", SocialSdk.Sent);
            Assert.False(PanelController.HasPanelOpened(UIPanelEnum.AskRequestPanel));
            Assert.True(PanelController.HasPanelOpened(UIPanelEnum.BuyAreaPanel));
            Assert.Empty(Player.Errors);
        }
        finally { server.Stop(); }
    }
}
