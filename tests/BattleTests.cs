using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A battle level (006: the princess's elements are fire and flower, the witch's tree)
/// played from the map: matches fill an anger bar, the full bar makes that side attack, and the
/// blood that reaches zero ends the level.</summary>
public class BattleTests
{
    static TileGameManager Board { get { return TileGameManager.Instance; } }

    /// <summary>A new player opens level 006 (or another) with the princess's and the witch's
    /// blood as given, and waits for the aim banner to free the board.</summary>
    static void StartBattle(float hamsterBlood, float enemyBlood, string id = "006")
    {
        GameRun.Start(GameRun.NewSaveFolder());
        UnityEngine.Random.InitState(3);
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();
        LevelInfoData level = ConfigContext.Instance.GetLevelInfoByID(id);
        level.hamsterBlood = hamsterBlood;
        level.enemyBlood = enemyBlood;
        Loader.LoadScene("Lv_" + id);
        Player.Run(0.5f);
        for (int frame = 0; frame < 600 && Board.gameStateEnum != GameStateEnum.None; frame++) Player.Step();
    }

    static void Swipe(int row, int column, Vector2 direction)
    {
        Vector2 from = SceneBootstrap.CellScreenPoint(row, column);
        EasyTouch.Swipe(from, from + direction * 60f, 0.1f);
        for (int frame = 0; frame < 600 && !ConditionManager.Instance.inUsingItem && !ConditionManager.Instance.isGameOver; frame++) Player.Step();
    }

    static StateEnum PrincessState { get { return GameObjectUtil.FindObjectByType<Princess>()._petStateMachine.currentStateName; } }
    static WitchStateEnum WitchState { get { return GameObjectUtil.FindObjectByType<Witch>()._witchStateMachine.currentStateName; } }

    [Fact]
    public void ThePrincesssFullAngerAttacksTheWitchAndHerBloodAtZeroWinsTheLevel()
    {
        StartBattle(60f, 10f);
        string screen = PlayerInput.Show();
        Assert.Contains("[Princess]", screen);
        Assert.Contains("[Witch]", screen);
        Assert.Contains("sprite Bar_PrincessAnger 0%", screen);

        // One flower short of a full bar; the swipe lines up three flowers.
        Board.princessCollectionCount = 20;
        Swipe(4, 1, Vector2.right);

        Assert.True(ConditionManager.Instance.isGameOver);
        Assert.Equal(0f, Board.enemyBlood);
        Assert.Equal(60f, Board.hamsterBlood);
        Assert.Equal(StateEnum.VictoryState, PrincessState);
        Assert.Equal(WitchStateEnum.LoseState, WitchState);
        // Judged once the cascade after the attack has settled: the board's final score and 120 a
        // move left.
        Player.Run(4f);
        int won = Board.score + (32 - Board.moves) * 120;
        screen = PlayerInput.Show();
        Assert.Contains("[WinTipsPanel]", screen);
        Assert.Contains("\"" + won + "\"", screen);
        Assert.Contains("sprite Bar_WitchBlood 0%", screen);
        Assert.True(ConfigContext.Instance.GetPlayerInfoByID("006").passed);
        Assert.Equal(won, ConfigContext.Instance.GetPlayerInfoByID("006").highScore);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheWitchsFullAngerHitsThePrincessAndHerBloodAtZeroLosesTheLevel()
    {
        StartBattle(10f, 60f);
        // One tree short of the witch's full bar; the swipe lines up three trees.
        Board.witchCollectionCount = 20;
        Swipe(3, 6, -Vector2.up);

        Assert.Equal(0f, Board.hamsterBlood);
        Assert.Equal(60f, Board.enemyBlood);
        Assert.Equal(StateEnum.LoseState, PrincessState);
        Assert.Equal(WitchStateEnum.VictoryState, WitchState);
        string screen = PlayerInput.Show();
        Assert.Contains("[FailureReasonPanel]", screen);
        Assert.Contains("sprite Bar_PrincessBlood 0%", screen);

        PlayerInput.Click("FailureGiveUpButton");
        Player.Run(1f);
        Assert.Contains("[LoseTipsPanel]", PlayerInput.Show());
        Assert.False(ConfigContext.Instance.GetPlayerInfoByID("006").passed);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ADroppedCakeReachingTheBottomMakesThePrincessCastHerMagicAtTheWitch()
    {
        StartBattle(100f, 120f, "009");
        // M M L over M in row 3: each of the three columns the line leaves refills with one of
        // level 009's drop items, cakes first.
        Swipe(3, 2, -Vector2.up);
        Tile[,] board = Board.tileMerge.ReadBoard();
        Assert.Equal(ItemTypeEnum.Cake, board[0, 0].itemType);
        Assert.Equal(3, Board.activeTiles.Count(t => t.gameObject.activeSelf && t.tileType == TileTypeEnum.Item));

        for (int r = 1; r < 7; r++) board[r, 0].Destruct();
        for (int frame = 0; frame < 600 && Board.GetCollectedCount(ItemTypeEnum.Cake) == 0; frame++) Player.Step();
        Player.Step();
        Assert.Equal(StateEnum.Magic1, PrincessState);
        Assert.Equal(WitchStateEnum.HitByMagic1, WitchState);
        Player.Run(2f);
        Assert.True(Board.enemyBlood < 120f);
        Assert.Empty(Player.Errors);
    }
}
