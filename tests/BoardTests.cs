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
}
