/*
 * Drives the shipped levels through a fresh in-process game and checks the board after real
 * swipes. StartLevel resets the game, seeds Unity's random generator, enters through the first
 * screen and loads the level scene. Swipe and Rows then act on it: Swipe waits out the HUD banner,
 * swipes on screen and steps frames until the move settles, and Rows reads the printed board text
 * back as one string per row. The later tests skip the swipes: they read the board through
 * tileMerge, paint or destroy tiles directly and run frames to watch the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board on the shipped levels (layouts in Config/Level_Config), driven by the
/// player's swipes.</summary>
public class BoardTests
{
    /// <summary>
    /// Read again on each access, so after a level loads it gives that scene's manager rather than
    /// one from an earlier test.
    /// </summary>
    static TileGameManager Board { get { return TileGameManager.Instance; } }

    static void StartLevel(string id, int seed = 1)
    {
        GameRun.Start(GameRun.NewSaveFolder());
        // Seeding after GameRun.Start and before the scene loads makes the tiles the level draws
        // repeat from run to run; the expected rows in these tests depend on the seed.
        UnityEngine.Random.InitState(seed);
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();
        Loader.LoadScene("Lv_" + id);
        Player.Step();
        Player.Run(0.5f);
    }

    /// <summary>A swipe from a cell, then frames until the move has settled.</summary>
    static void Swipe(int row, int column, Vector2 direction)
    {
        // The HUD's aim banner holds the tiles for the level's first seconds.
        for (int frame = 0; frame < 600 && Board.gameStateEnum != GameStateEnum.None; frame++) Player.Step();
        Vector2 from = SceneBootstrap.CellScreenPoint(row, column);
        EasyTouch.Swipe(from, from + direction * 60f, 0.1f);
        // The frame caps end a stuck move or banner after a bounded wait, so the test fails on its
        // assertions instead of hanging.
        for (int frame = 0; frame < 1800 && Board.inMoveState; frame++) Player.Step();
        Player.Run(0.1f);
    }

    /// <summary>The board's rows as the show command prints them (marks without spaces).</summary>
    static string[] Rows()
    {
        // Skips the two text lines before the first row, keeps one line per container row, and
        // drops each line's first three characters and all spaces; row 1 of level 001 then reads
        // SMMSLF.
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
        // Three tiles at 60 plus the cascade wave's three at double, 60 × 2, gives 180 + 360 = 540
        // as the least score.
        Assert.True(Board.score >= 3 * 60 + 3 * 60 * 2, "score " + Board.score);
        Assert.Equal(new[] { "MLSFMS", "SFLMLF" }, Rows().Skip(4).ToArray());
        Assert.DoesNotContain(".", string.Concat(Rows()));
        Assert.Contains("moves left 21", SceneBootstrap.BoardText());

        // The swap at (0, 0) makes no line, so the tiles return: the rows, the move count and the
        // score must all be as before.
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

        // totalTileDestroyCount is static and grows over the whole run, so the test measures the
        // change across one swipe.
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
    public void ARandomColourMakesNoLineWithTheLayoutsFixedTiles()
    {
        // With seed 6 the stripe at row 1 column 1 once took the colour of the fixed tiles beside it.
        StartLevel("007", 6);
        Player.Run(2f);
        Assert.Equal(0, Board.score);
        // In the pattern a dot matches any mark, while \| and \+ match the literal marks.
        Assert.Matches("^M.-.\\|FL.-.\\+T$", Rows()[1]);
    }

    [Fact]
    public void FiveMakesTheRainbowTileThatClearsTheColourItIsSwappedWith()
    {
        StartLevel("006");
        Swipe(4, 5, Vector2.right);
        Assert.EndsWith("*", Rows()[6]);

        // The rainbow takes every tile of the swapped colour plus itself, so at least one more
        // destroy than there are S marks.
        int suns = string.Concat(Rows()).Count(ch => ch == 'S');
        int destroyed = TileGameManager.totalTileDestroyCount;
        Swipe(6, 6, -Vector2.right);
        Assert.True(TileGameManager.totalTileDestroyCount - destroyed >= suns + 1, "destroyed " + (TileGameManager.totalTileDestroyCount - destroyed) + " of " + suns);
        Assert.DoesNotContain("*", string.Concat(Rows()));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ABoardWithNoMoveIsReportedAndReshuffledIntoOneWithAMoveAndNoLine()
    {
        // No StartLevel here: the handler must be hooked after the scene loads but before the
        // frames in which the board finds it has no move.
        int done = 0;
        GameRun.Start(GameRun.NewSaveFolder());
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();
        Loader.LoadScene("Lv_003");
        Player.Step();
        Board.OnNoMatchedCompleteEvent += () => done++;
        Player.Run(0.2f);
        string before = string.Concat(Rows());
        Assert.Contains("no possible move", SceneBootstrap.BoardText());
        Assert.Equal(0, done);

        // With no HUD to show the message, the board reshuffles by itself 1.3 s later.
        Player.Run(1.5f);

        Assert.Equal(1, done);
        string after = string.Concat(Rows());
        Assert.NotEqual(before, after);
        // Sorting both strings shows the reshuffle only moved tiles: the same marks, the same
        // number of each.
        Assert.Equal(before.OrderBy(ch => ch), after.OrderBy(ch => ch));
        Assert.NotNull(Board.tileMerge.FindPotentialMove());
        // A null second argument gives the same search the painted-board test uses; an empty
        // result means the reshuffle left no ready-made line.
        Assert.Empty(Board.tileMerge.FindMatches(Board.tileMerge.ReadBoard(), null));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AfterIdleTimeAHintShowsAMoveThatMakesALine()
    {
        StartLevel("001");
        Player.Run(4f);
        Assert.DoesNotContain("hint:", SceneBootstrap.BoardText());
        Player.Run(1.5f);
        string hint = SceneBootstrap.BoardText().Split('\n').First(line => line.StartsWith("hint:"));
        // The hint is absent after 4 s of idling and present by 5.5 s.
        Assert.Equal("hint: 0 3 with 1 3", hint.Trim());
    }

    [Fact]
    public void ATimedLevelCountsDownItsClock()
    {
        StartLevel("005");
        Player.Run(3f);
        Assert.Contains("time left 57", SceneBootstrap.BoardText());
        Assert.Equal(0, Board.moves);
    }

    static void Paint(Tile[,] board, TileElementEnum colour, params int[] cells)
    {
        // cells holds (row, column) pairs, so Paint(board, w, 0, 0, 0, 1) colours (0, 0) and (0,
        // 1).
        for (int i = 0; i < cells.Length; i += 2) board[cells[i], cells[i + 1]].tileElementType = colour;
    }

    [Fact]
    public void LinesInRowsAndColumnsAndLAndTShapesAreFoundWithTheirKinds()
    {
        StartLevel("005");
        Tile[,] board = Board.tileMerge.ReadBoard();
        TileElementEnum w = TileElementEnum.TileWater;
        // The shapes below are: a three in row 0, a vertical four in column 6, a five in row 1, an
        // L with its corner at (6, 0), and a T with its stem down from (4, 4).
        Paint(board, w, 0, 0, 0, 1, 0, 2);
        Paint(board, w, 0, 6, 1, 6, 2, 6, 3, 6);
        Paint(board, w, 1, 0, 1, 1, 1, 2, 1, 3, 1, 4);
        Paint(board, w, 4, 0, 5, 0, 6, 0, 6, 1, 6, 2);
        Paint(board, w, 4, 3, 4, 4, 4, 5, 5, 4, 6, 4);

        var found = Board.tileMerge.FindMatches(board, null)
            .Select(m => m.matchType + " " + m.direction + " " + m.matchedTiles.Count + (m.convertTileIndex < 0 ? "" : " at " + Array(board, m.matchedTiles[m.convertTileIndex])))
            .OrderBy(x => x, System.StringComparer.Ordinal).ToArray();
        // Ordinal sorting fixes the order of the found matches so the array compare does not
        // depend on search order; the L is expected as a TShape, converting at its corner.
        Assert.Equal(new[] { "Five Horizontal 5 at 1 1", "Four Vertical 4 at 1 6", "TShape Horizontal 5 at 4 4", "TShape Horizontal 5 at 6 0", "Three Horizontal 3" }, found);
    }

    static string Array(Tile[,] board, TileBehaviour t)
    {
        // Maps a tile back to its row and column by a scan of the board; "?" if the tile is not on
        // it.
        for (int r = 0; r < board.GetLength(0); r++)
            for (int c = 0; c < board.GetLength(1); c++)
                if (board[r, c] == t) return r + " " + c;
        return "?";
    }

    [Fact]
    public void CellsUnderAHoleFillBySlidingAndAColumnRefillsAsManyTilesAsItLost()
    {
        StartLevel("005");
        Tile[,] board = Board.tileMerge.ReadBoard();
        int tiles = Board.activeTiles.Count;
        string column0 = string.Concat(Rows().Select(r => r[0]));
        // Three tiles go from the bottom of column 0 and one from the bottom row elsewhere, so a
        // column's refill and the filling of other cells both happen in one run.
        board[6, 3].Destruct();
        board[4, 0].Destruct();
        board[5, 0].Destruct();
        board[6, 0].Destruct();
        Player.Run(3f);

        Assert.DoesNotContain(".", string.Concat(Rows()));
        Assert.Equal(tiles, Board.activeTiles.Count);
        // The tiles of column 0 fell three cells; three new ones came from its spawner.
        Assert.Equal(column0.Substring(0, 4), string.Concat(Rows().Select(r => r[0])).Substring(3));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ACellHeldByASweepIsNotRefilledAndTheBoardDoesNotSettleUntilItIsFreed()
    {
        StartLevel("005");
        TileContainerBase cell = Board.containerRowList[6].rowContainers[1];
        // A cell in containersToBeProcessed counts as held, so it must stay empty and keep the
        // board in its destroying state until it is removed.
        Board.tileMerge.containersToBeProcessed.Add(cell);
        cell.GetCurrentTile().Destruct();
        Player.Run(1f);
        Assert.Null(cell.GetCurrentTile());
        Assert.True(Board.destroying);

        Board.tileMerge.containersToBeProcessed.Remove(cell);
        Player.Run(1f);
        Assert.NotNull(cell.GetCurrentTile());
        Assert.False(Board.destroying);
    }
}
