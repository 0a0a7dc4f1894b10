using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board on the shipped levels (layouts in Config/Level_Config), driven by the
/// player's swipes.</summary>
public class BoardTests
{
    static TileGameManager Board { get { return TileGameManager.Instance; } }

    static void StartLevel(string id, int seed = 1)
    {
        GameRun.Start(GameRun.NewSaveFolder());
        UnityEngine.Random.InitState(seed);
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();
        Loader.LoadScene("Lv_" + id);
        Player.Run(0.5f);
    }

    /// <summary>A swipe from a cell, then frames until the move has settled.</summary>
    static void Swipe(int row, int column, Vector2 direction)
    {
        Vector2 from = SceneBootstrap.CellScreenPoint(row, column);
        EasyTouch.Swipe(from, from + direction * 60f, 0.1f);
        for (int frame = 0; frame < 1800 && Board.inMoveState; frame++) Player.Step();
        Player.Run(0.1f);
    }

    /// <summary>The board's rows as the show command prints them (marks without spaces).</summary>
    static string[] Rows()
    {
        return SceneBootstrap.BoardText().Split('\n').Skip(2).Take(Board.containerRowList.Count)
            .Select(line => line.Substring(3).Replace(" ", "")).ToArray();
    }

    static Vector2 Down { get { return -Vector2.up; } }

    [Fact]
    public void SwipeIntoALineClearsItDropsRefillsAndCascadesAndANoMatchSwapGoesBack()
    {
        StartLevel("001");
        Assert.Equal("SMMSLF", Rows()[1]);

        Swipe(2, 2, Down);

        // F F F in row 2 goes; the cells above drop one cell, which lines up M M M: a cascade
        // wave, scored double. The rows below stay.
        Assert.Equal(1, Board.moves);
        Assert.True(Board.score >= 3 * 60 + 3 * 60 * 2, "score " + Board.score);
        Assert.Equal(new[] { "MLSFMS", "SFLMLF" }, Rows().Skip(4).ToArray());
        Assert.DoesNotContain(".", string.Concat(Rows()));
        Assert.Contains("moves left 21", SceneBootstrap.BoardText());

        string before = string.Join("/", Rows());
        int score = Board.score;
        Swipe(0, 0, Vector2.right);
        Assert.Equal(before, string.Join("/", Rows()));
        Assert.Equal(1, Board.moves);
        Assert.Equal(score, Board.score);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void FourMakesAStripeAtTheMovedTileAndAStripeClearsItsRow()
    {
        StartLevel("002");
        Swipe(2, 2, Down);
        Assert.Equal("SFF-SSLS", Rows()[2]);

        int destroyed = TileGameManager.totalTileDestroyCount;
        Swipe(1, 3, Down);
        // F F- F: the stripe goes off and takes the whole row of seven.
        Assert.True(TileGameManager.totalTileDestroyCount - destroyed >= 7, "destroyed " + (TileGameManager.totalTileDestroyCount - destroyed));
        Assert.DoesNotContain("-", string.Concat(Rows()));
        Assert.Equal(new[] { "LMLLFMF", "MLSMMSL" }, Rows().Skip(3).Take(2).ToArray());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void LMakesATTileThatClearsItsSurroundings()
    {
        StartLevel("004");
        Swipe(2, 2, Down);
        Assert.Equal("SMM+STLS", Rows()[5]);

        int destroyed = TileGameManager.totalTileDestroyCount;
        Swipe(4, 3, Down);
        // M M+ M: the T tile takes the eight cells around it.
        Assert.True(TileGameManager.totalTileDestroyCount - destroyed >= 9, "destroyed " + (TileGameManager.totalTileDestroyCount - destroyed));
        Assert.DoesNotContain("+", string.Concat(Rows()));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void FiveMakesTheRainbowTileThatClearsTheColourItIsSwappedWith()
    {
        StartLevel("006");
        Swipe(4, 5, Vector2.right);
        Assert.EndsWith("*", Rows()[6]);

        int suns = string.Concat(Rows()).Count(ch => ch == 'S');
        int destroyed = TileGameManager.totalTileDestroyCount;
        Swipe(6, 6, -Vector2.right);
        Assert.True(TileGameManager.totalTileDestroyCount - destroyed >= suns + 1, "destroyed " + (TileGameManager.totalTileDestroyCount - destroyed) + " of " + suns);
        Assert.DoesNotContain("*", string.Concat(Rows()));
        Assert.Empty(Player.Errors);
    }
}
