// Logins through the game server stand-in and the social sign-in stand-in.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance of the class for each test, so the constructor starts a fresh game
/// server on a free port with its own folder, and Dispose stops it after that test. Tests that need
/// particular server data write player records straight into that folder.
/// </summary>
public class ServerTests : System.IDisposable
{
    // Each test has a server of its own.
    readonly string ServerFolder = Path.Combine(GameRun.NewSaveFolder(), "server");
    readonly GameServer server;

    public ServerTests() { server = GameServer.Start(GameServer.FreePort(), ServerFolder); }
    public void Dispose() { server.Stop(); }

    /// <summary>A save folder whose settings talk to the server at port, with the social SDK on or off.</summary>
    static string Settings(int port, bool social, bool refuse = false)
    {
        // OnlineSave gives a save folder whose settings point at the given port. With refuse set,
        // a social.json holding another id and "refuse":true is written into that folder. The
        // failure test uses this to make the social sign-in fail.
        string save = GameRun.OnlineSave(port, social);
        if (refuse)
            File.WriteAllText(Path.Combine(save, "social.json"), "{\"id\":\"2000001\",\"name\":\"Cy\",\"refuse\":true,\"friends\":[],\"requests\":[]}");
        return save;
    }

    /// <summary>
    /// Begin waits half a second for the login screen, taps the given login button, then allows 0.2
    /// s for the reply. Calling it again on the same save restarts the game, which is how the tests
    /// check what survives a restart.
    /// </summary>
    static void Begin(string save, string button)
    {
        GameRun.Start(save);
        Player.Run(0.5f);
        Assert.True(PlayerInput.Click(button));
        Player.Run(0.2f);
    }

    void ServerRecord(string uid, string json)
    {
        // Records live under players/<uid>.json. Written before a login, the server answers that
        // login with it; written after a login, it changes what the next login reads.
        File.WriteAllText(Path.Combine(ServerFolder, "players", uid + ".json"), json);
    }

    [Fact]
    public void GuestLogsInOnlineWithTheServersProfileAndKeepsItOnTheNextStart()
    {
        // The guest uid is "dev-" plus the device identifier, so this is the record the guest
        // login fetches.
        string uid = "dev-" + SystemInfo.deviceUniqueIdentifier;
        ServerRecord(uid, "{\"uid\":\"" + uid + "\",\"openid\":\"\",\"coin\":120,\"items\":{\"4\":3},\"area_lock\":\"1_1,2_1\",\"areakey\":2,\"rmads\":1," +
            "\"levels\":{\"1\":{\"star\":3,\"score\":5000},\"2\":{\"star\":2,\"score\":3000}},\"daily\":[],\"levelpackage\":[\"3\"]}");
        string save = Settings(server.Port, false);
        Begin(save, "TouristButton");

        // The assertions trace the record. Levels 1 and 2 passed make the next level 003, "2_1" in
        // area_lock gives areaTwo 1, the coin value is 120, item "4":3 appears as 3 Hammers, rmads
        // 1 turns ads off, and level package "3" is carried over.
        Assert.Equal("UITest", Player.LoadedScene);
        Assert.True(ConnectionManager.Instance.connectServerSuc);
        Assert.Equal("003", ConfigContext.Instance.gameLevelData.curPlayID);
        Assert.Equal(1, ConfigContext.Instance.gameLevelData.areaTwo);
        Assert.Equal(120, GameManager.Instance().ItemSystem.GetAllCoin());
        Assert.Equal(3, GameManager.Instance().ItemSystem.GetItemCount(ItemType.Hammer));
        Assert.False(ConnectionManager.Instance.advEnabled);
        Assert.Equal(7, ConnectionManager.Instance.GiftInfoList.Count);
        Assert.Contains("3", ConnectionManager.Instance.levelGiftData.levelpackageIds);
        // Coins are removed on the device and the spend is sent as a "-8" delta, so 120 becomes
        // 112. The 50-coin booster below brings it to 62, which the next start must show.
        var spend = new System.Collections.Generic.Dictionary<string, string> { { "coin", "-8" } };
        GameManager.Instance().ItemSystem.RemoveCoin(8);
        ConnectionManager.Instance.SentAddCoinsRequest(spend);
        // A booster bought for 50 coins on a level's panel reaches the server too.
        WindowInfo info = new WindowInfo();
        info.id = "001";
        info.parentPanel = UIPanelEnum.MapPanel;
        PanelController.DisplayPanel(UIPanelEnum.LevelInfoPanel, info);
        Player.Run(1f);
        Assert.True(PlayerInput.Click("LevelItemRandomDestroyer"));
        Player.Run(1f);
        Assert.True(PlayerInput.Click("SureBuyButton"));
        // One step lets the purchase request go out before the restart.
        Player.Step();

        Begin(save, "TouristButton");
        Assert.Equal("UITest", Player.LoadedScene);
        Assert.Equal("003", ConfigContext.Instance.gameLevelData.curPlayID);
        Assert.Equal(2, ConfigContext.Instance.GetPlayerInfoByID("002").star);
        Assert.Equal(62, GameManager.Instance().ItemSystem.GetAllCoin());
        // A fresh save of the same guest gets the server's coins and items.
        Begin(Settings(server.Port, false), "TouristButton");
        Assert.Equal(62, GameManager.Instance().ItemSystem.GetAllCoin());
        Assert.Equal(1, GameManager.Instance().ItemSystem.GetItemCount(ItemType.RandomDestroyer));
        Assert.Equal(3, GameManager.Instance().ItemSystem.GetItemCount(ItemType.Hammer));
        // The record's areakey of 2 is stored as AreaKeyCount under the guest's Uuid.
        Assert.Equal(2, EasySaveManager.LoadInt(ConnectionManager.Instance.Uuid, "PlayerInfo", "AreaKeyCount"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void SocialLoginIsKeptAndGuestProgressOnTheDeviceIsOfferedToKeep()
    {
        string save = Settings(server.Port, true);
        Begin(save, "FacebookButton");
        Assert.Equal("UITest", Player.LoadedScene);
        Assert.Equal("1000001", ConnectionManager.Instance.Account);
        // The social sign-in as account 1000001 creates fb-1000001.json, which is then edited to
        // give levels 1 and 2 three stars and level 3 one star. The Replace only matches if the
        // server wrote "\"levels\": {}" with exactly that spacing.
        ServerRecord("fb-1000001", File.ReadAllText(Path.Combine(ServerFolder, "players", "fb-1000001.json"))
            .Replace("\"levels\": {}", "\"levels\": {\"1\":{\"star\":3,\"score\":900},\"2\":{\"star\":3,\"score\":900},\"3\":{\"star\":1,\"score\":100}}"));

        // The next start offers to continue as the signed-in player, or to switch; a guest game follows.
        GameRun.Start(save);
        Player.Run(0.5f);
        string screen = PlayerInput.Show();
        Assert.Contains("button LoginDirectlyButton", screen);
        Assert.Contains("button SwitchPlatformButton", screen);
        Assert.DoesNotContain("button TouristButton", screen);
        // Switching brings the guest button back, and the guest account is the device Uuid.
        PlayerInput.Click("SwitchPlatformButton");
        PlayerInput.Click("TouristButton");
        Player.Run(0.2f);
        Assert.Equal(ConnectionManager.Instance.Uuid, ConnectionManager.Instance.Account);
        // Guest progress of level 001 passed with 2 stars, plus HasLocalData set to "1", is what
        // makes the next social login ask which data to keep.
        PlayerLevelData first = ConfigContext.Instance.GetPlayerInfoByID("001");
        first.passed = true;
        first.star = 2;
        ConfigContext.Instance.SavePlayerInfo(first);
        EasySaveManager.SaveCommonString("1", "CommonInfo", "HasLocalData");

        Begin(save, "FacebookButton");
        Assert.Contains("[DataRemindPanel]", PlayerInput.Show());
        // FBButton takes the server's progress: levels 1 to 3 are done, so the next level is 004.
        Assert.True(PlayerInput.Click("FBButton"));
        Player.Run(0.2f);
        Assert.Equal("UITest", Player.LoadedScene);
        Assert.Equal("1000001", ConnectionManager.Instance.Account);
        Assert.Equal("004", ConfigContext.Instance.gameLevelData.curPlayID);

        // The flag is set again so the following login offers the same choice.
        EasySaveManager.SaveCommonString("1", "CommonInfo", "HasLocalData");
        Begin(save, "LoginDirectlyButton");
        // LocalButton keeps the device's progress: only level 001 is passed, so the next level is
        // 002 with 2 stars on 001. The server record no longer holds a "3" entry, so the device's
        // levels were written over the server's.
        Assert.True(PlayerInput.Click("LocalButton"));
        Player.Run(0.2f);
        Assert.Equal("UITest", Player.LoadedScene);
        Assert.Equal("1000001", ConnectionManager.Instance.Account);
        Assert.Equal("002", ConfigContext.Instance.gameLevelData.curPlayID);
        Assert.Equal(2, ConfigContext.Instance.GetPlayerInfoByID("001").star);
        Assert.DoesNotContain("\"3\"", File.ReadAllText(Path.Combine(ServerFolder, "players", "fb-1000001.json")));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void CalendarAndLevelGiftsAreGivenOnceIntoTheBackpack()
    {
        Begin(Settings(server.Port, false), "TouristButton");
        ConnectionManager connection = ConnectionManager.Instance;
        ItemSystem items = GameManager.Instance().ItemSystem;
        // Reward_n counts days from 1, so subtracting one indexes today's gift in GiftInfoList.
        GiftData today = connection.GiftInfoList[connection.Reward_n - 1].giftData;
        ItemType todayItem = items.GetItemTypeByID(today.giftID);
        int before = items.GetItemCount(todayItem);

        // Asking twice, with a step after each request, must raise the item count by giftCount
        // only once.
        connection.SentDayRewardRequest();
        Player.Step();
        connection.SentDayRewardRequest();
        Player.Step();
        Assert.Equal(before + today.giftCount, items.GetItemCount(todayItem));
        Assert.True(TileGameManager.Instance.hasGettedGift);

        // Level 003 is marked as a gift level before two requests for level "3". Afterwards the
        // pending ids are cleared and levelpackageIds holds "3" just once.
        TileGameManager.Instance.giftLevelIds.Add("003");
        TileGameManager.Instance.curGiftLevelId = "003";
        var level = new System.Collections.Generic.Dictionary<string, string> { { "level", "3" } };
        connection.SentLevelpackageRequest(level);
        Player.Step();
        connection.SentLevelpackageRequest(level);
        Player.Step();
        Assert.Equal(2, TileGameManager.Instance.levelgiftList.Count);
        Assert.Empty(TileGameManager.Instance.giftLevelIds);
        Assert.Equal(new[] { "3" }, connection.levelGiftData.levelpackageIds);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheRemotePlayerInfoGoesToTheCallbackItsCallerGave()
    {
        Begin(Settings(server.Port, false), "TouristButton");
        string info = null;
        // The reply handed to the caller's delegate is captured and must contain the guest uid in
        // quotes.
        ConfigDataCenter.GetInstance().GetRemotePlayerInfo(delegate(string reply) { info = reply; });
        Player.Run(0.5f);
        Assert.Contains("\"dev-" + SystemInfo.deviceUniqueIdentifier + "\"", info);
    }

    [Fact]
    public void FailedLoginsShowTheNetworkToastAndGiveTheButtonsBack()
    {
        // The game server is down.
        Begin(Settings(GameServer.FreePort(), false), "TouristButton");
        // A port from FreePort with no server started on it makes the connection fail. The login
        // scene stays, the network toast shows, the button comes back, the loading sprite is gone
        // and isConnecting is false.
        string screen = PlayerInput.Show();
        Assert.Equal("Login", Player.LoadedScene);
        Assert.Contains("\"A network connection is needed.\"", screen);
        Assert.Contains("button TouristButton", screen);
        Assert.DoesNotContain("sprite Loading", screen);
        Assert.False(ConnectionManager.Instance.isConnecting);

        // The social platform refuses the sign-in.
        Begin(Settings(server.Port, true, refuse: true), "FacebookButton");
        // After a refused social sign-in, both login buttons come back.
        screen = PlayerInput.Show();
        Assert.Equal("Login", Player.LoadedScene);
        Assert.Contains("\"A network connection is needed.\"", screen);
        Assert.Contains("button FacebookButton", screen);
        Assert.Contains("button TouristButton", screen);
        Assert.DoesNotContain("sprite Loading", screen);
    }
}
