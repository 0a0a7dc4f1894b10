/*
 * Drives the game through its login screen with GameRun, Player and PlayerInput. It checks what
 * the screen shows, which scene the guest button loads, and what EasySaveManager and ConfigContext
 * hold when the same save folder is started again. Every test ends by asserting that Player.Errors
 * is empty.
 */
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void LoginScreenShowsTheGuestButtonOnceConfigAndLastLoginAreIn()
    {
        GameRun.Start(GameRun.NewSaveFolder());
        Assert.DoesNotContain("button TouristButton", PlayerInput.Show());
        Assert.Contains("sprite Loading", PlayerInput.Show());

        // Half a second is enough for the guest button to replace the loading sprite, and the
        // other tests wait the same amount before clicking it.
        Player.Run(0.5f);

        string screen = PlayerInput.Show();
        Assert.Contains("button TouristButton", screen);
        Assert.Contains("\"Play as Guest\"", screen);
        // This save folder has no social settings written to it, and the screen is expected to
        // offer only the guest login.
        Assert.DoesNotContain("FacebookButton", screen);
        Assert.DoesNotContain("sprite Loading", screen);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void GuestEntersTheMapAndASecondStartLoadsTheSavedProfile()
    {
        string save = GameRun.NewSaveFolder();
        GameRun.Start(save);
        Player.Run(0.5f);
        Assert.True(PlayerInput.Click("TouristButton"));
        Player.Step();
        Assert.Equal("UITest", Player.LoadedScene);
        // Profile keys are stored under the account's Uuid, so the restart below reads what is
        // written here only because it reuses the same folder.
        string account = ConnectionManager.Instance.Uuid;
        Assert.Equal("001", EasySaveManager.LoadString(account, "PlayerInfo", "CurPlayID"));
        // Overwriting CurPlayID between starts shows that the second start loads the saved profile
        // instead of building a fresh one at 001.
        EasySaveManager.SaveString("003", account, "PlayerInfo", "CurPlayID");

        GameRun.Start(save);
        Player.Run(0.5f);
        Assert.True(PlayerInput.Click("TouristButton"));
        Player.Step();

        Assert.Equal("UITest", Player.LoadedScene);
        Assert.Equal("003", ConfigContext.Instance.gameLevelData.curPlayID);
        Assert.Equal(9, ConfigContext.Instance.gameLevelData.playerLevelDataList.Count);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void NewPassWordResetsTheGuestProfileOnce()
    {
        string save = GameRun.NewSaveFolder();
        GameRun.Start(save);
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();
        string account = ConnectionManager.Instance.Uuid;
        EasySaveManager.SaveString("003", account, "PlayerInfo", "CurPlayID");
        EasySaveManager.SaveInt(40, account, "PlayerInfo", "Coins");
        // With the common NewPassWord flag at 1, the next start is expected to reset the profile.
        // CurPlayID goes back to 001 and Coins to 0, and the flag is cleared to 0 so the reset
        // does not repeat.
        EasySaveManager.SaveCommonString("1", "CommonInfo", "NewPassWord");

        GameRun.Start(save);
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();

        Assert.Equal("001", ConfigContext.Instance.gameLevelData.curPlayID);
        Assert.Equal(0, EasySaveManager.LoadInt(account, "PlayerInfo", "Coins"));
        Assert.Equal("0", EasySaveManager.LoadCommonString("CommonInfo", "NewPassWord"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void LevelDefinitionsSavedOnEarlierStartsAreReadBack()
    {
        string save = GameRun.NewSaveFolder();
        for (int start = 0; start < 3; start++)
        {
            GameRun.Start(save);
            Player.Run(0.5f);
            PlayerInput.Click("TouristButton");
            Player.Step();
        }

        Assert.Equal("9", EasySaveManager.LoadCommonString("CommonInfo", "CurrentLevelCount"));
        LevelInfoData level = ConfigContext.Instance.GetLevelInfoByID("003");
        Assert.Equal(LevelEnum.Battle, level.levelType);
        // levelTarget maps a ConditionEnum to its target as a string, and starStage index 2 is its
        // third entry.
        Assert.Equal("26", level.levelTarget[ConditionEnum.Moves]);
        Assert.Equal(9000, level.starStage[2].starScore);
        Assert.Equal(0.0208f, level.pathPercent);
        Assert.Equal(new[] { 11, 12, 13 }, level.pushItems);
        Assert.Equal("004", ConfigContext.Instance.GetNextIDByID("003"));
        Assert.Empty(Player.Errors);
    }
}
