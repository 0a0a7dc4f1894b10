using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Two special tiles swapped together on the shipped level 007 (a stripe pair, a stripe
/// beside a T, a T pair, a rainbow beside a stripe, a rainbow pair, a rainbow beside a T): the
/// combination's cells are cleared while it runs, it scores and counts, and the board then settles.</summary>
public class CombosTests
{
    static TileGameManager Board { get { return TileGameManager.Instance; } }
    static ScoreData Points { get { return ConfigContext.Instance.configFiles.scorePoint; } }
    const int Size = 8;

    static void StartLevel()
    {
        GameRun.Start(GameRun.NewSaveFolder());
        UnityEngine.Random.InitState(1);
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();
        Loader.LoadScene("Lv_007");
        Player.Run(0.5f);
        // The HUD's aim banner holds the tiles for the level's first seconds.
        for (int frame = 0; frame < 600 && Board.gameStateEnum != GameStateEnum.None; frame++) Player.Step();
    }

    /// <summary>The cells from (row, column) on, one step (dr, dc) at a time, to the board's edge.</summary>
    static IEnumerable<(int, int)> Line(int row, int column, int dr, int dc)
    {
        for (int r = row, c = column; r >= 0 && c >= 0 && r < Size && c < Size; r += dr, c += dc) yield return (r, c);
    }

    static IEnumerable<(int, int)> Star(int row, int column, bool diagonals)
    {
        var lines = Line(row, 0, 0, 1).Concat(Line(0, column, 1, 0));
        return diagonals ? lines.Concat(Line(row, column, -1, -1)).Concat(Line(row, column, -1, 1)).Concat(Line(row, column, 1, -1)).Concat(Line(row, column, 1, 1)) : lines;
    }

    /// <summary>Swipes from a cell sideways and runs the move; returns the cells whose tile was
    /// destroyed while the combination ran. The move must count, add the combination's score on top
    /// of the cells' own, count its item, and leave a full, still board.</summary>
    static HashSet<(int, int)> Combine(int row, int column, int dx, ItemTypeEnum item, int comboScore, IEnumerable<(int, int)> expected)
    {
        var cleared = new HashSet<(int, int)>();
        var rows = Board.containerRowList;
        for (int r = 0; r < Size; r++)
            for (int c = 0; c < Size; c++)
            {
                var cell = (r, c);
                rows[r].rowContainers[c].OnTileDestriedEvent += t => { if (Board.isDoubleSpecial) cleared.Add(cell); };
            }
        Vector2 from = SceneBootstrap.CellScreenPoint(row, column);
        EasyTouch.Swipe(from, from + Vector2.right * dx * 60f, 0.1f);
        for (int frame = 0; frame < 1800 && Board.inMoveState; frame++) Player.Step();
        Player.Run(0.1f);

        var want = expected.Distinct().ToList();
        Assert.Equal(new (int, int)[0], want.Where(cell => !cleared.Contains(cell)));
        Assert.True(Board.score >= comboScore + want.Count * Points.matchNormal, "score " + Board.score);
        Assert.Equal(1, Board.GetCollectedCount(item));
        Assert.Equal(1, Board.moves);
        Assert.True(Board.CanMoveTiles() && !Board.isDoubleSpecial);
        Assert.DoesNotContain(". ", SceneBootstrap.BoardText());
        Assert.Empty(Player.Errors);
        return cleared;
    }

    [Fact]
    public void TwoStripesClearTheRowAndColumnThroughThePair()
    {
        StartLevel();
        Combine(1, 1, 1, ItemTypeEnum.MatchTwoSpecial, Points.destroyTwoSpecial, Star(1, 2, false));
    }

    [Fact]
    public void AStripeMovedOntoATClearsThreeRowsAndThreeColumns()
    {
        StartLevel();
        var band = Enumerable.Range(0, 3).SelectMany(i => Line(i, 0, 0, 1).Concat(Line(0, 5 + i, 1, 0)));
        Combine(1, 5, 1, ItemTypeEnum.MatchSpecialAndT, Points.destroySpecialAndT, band);
    }

    [Fact]
    public void ATMovedOntoAStripeClearsEightLinesFromItsCell()
    {
        StartLevel();
        Combine(1, 6, -1, ItemTypeEnum.MatchSpecialAndT, Points.destroySpecialAndT, Star(1, 5, true));
    }

    [Fact]
    public void TwoTsClearThreeDiagonalsEachWay()
    {
        StartLevel();
        var diagonals = new[] { 2, 3, 4 }.SelectMany(r => Line(r, 2, -1, -1).Concat(Line(r, 2, -1, 1)).Concat(Line(r, 2, 1, -1)).Concat(Line(r, 2, 1, 1)));
        Combine(3, 1, 1, ItemTypeEnum.MatchTwoT, Points.destroyTwoT, diagonals);
    }

    [Fact]
    public void TwoTsWhoseDiagonalStoppedAtTheWebCanGoOffAgain()
    {
        StartLevel();
        // The lower line down-right from (3, 1) meets the web at (6, 3), which stops it.
        var match = new DoubleTCrossMatch(Board.tileMerge.ReadBoard()[3, 1]);
        match.DoubleSpecialMerge(new TileStateData());
        Player.Run(3f);
        Assert.DoesNotContain(Board.activeTiles, t => t.tileType == TileTypeEnum.SpiderWeb);

        match.DoubleSpecialMerge(new TileStateData());
        Player.Run(3f);
        Assert.False(Board.isDoubleSpecial);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TwoRainbowTilesClearTheBoard()
    {
        StartLevel();
        // All but the web at (6, 3), which a clear of the board passes over.
        var board = Enumerable.Range(0, Size).SelectMany(r => Line(r, 0, 0, 1)).Where(cell => cell != (6, 3));
        Combine(5, 5, 1, ItemTypeEnum.MatchTwoFive, Points.destroyTwoFive, board);
    }

    [Fact]
    public void ARainbowTileTurnsTheStripesColourIntoStripesAndFiresThem()
    {
        StartLevel();
        var sameColour = SameColour(5, 2);
        var types = new List<TileTypeEnum>();
        foreach (var (r, c) in sameColour.Skip(2))
            Board.containerRowList[r].rowContainers[c].OnTileDestriedEvent += t => { if (Board.isDoubleSpecial) types.Add(t.tileType); };
        var cleared = Combine(5, 1, 1, ItemTypeEnum.MatchSpecialAndFive, Points.destroySpecialAndFive, sameColour);
        // Each tile of the colour went as a stripe, and the stripes fired beyond the colour.
        Assert.Equal(sameColour.Count - 2, types.Count);
        Assert.All(types, type => Assert.True(type == TileTypeEnum.SpecialHorizon || type == TileTypeEnum.SpecialVertical, type.ToString()));
        Assert.True(cleared.Count > sameColour.Count + 8, "cleared " + cleared.Count);
    }

    /// <summary>The pair at (row, column - 1) and (row, column), then the plain tiles of the colour
    /// of the special at (row, column).</summary>
    static List<(int, int)> SameColour(int row, int column)
    {
        Tile[,] board = Board.tileMerge.ReadBoard();
        var cells = new List<(int, int)> { (row, column - 1), (row, column) };
        for (int r = 0; r < Size; r++)
            for (int c = 0; c < Size; c++)
                if (board[r, c] != null && board[r, c].tileType == TileTypeEnum.Normal && board[r, c].tileElementType == board[row, column].tileElementType) cells.Add((r, c));
        return cells;
    }

    [Fact]
    public void ARainbowTileTurnsTheTsColourIntoTsThatGoOffAndOneBesideAWebFreesItsCell()
    {
        StartLevel();
        var sameColour = SameColour(7, 2);
        // A tile of each colour touches the web at (6, 3): one of the new T tiles goes off beside it
        // and takes it, and the board still settles.
        Assert.Contains(sameColour.Skip(2), cell => System.Math.Abs(cell.Item1 - 6) <= 1 && System.Math.Abs(cell.Item2 - 3) <= 1);
        Combine(7, 1, 1, ItemTypeEnum.MatchTAndFive, Points.destroyTAndFive, sameColour.Append((6, 3)));
    }

    [Fact]
    public void TheBoardDoesNotSettleWhileACombinationRuns()
    {
        StartLevel();
        int finishedAt = -1, lastComboFrame = -1;
        bool droppedDuringCombo = false;
        Board.OnMoveFinishedEvent += moves => finishedAt = Time.frameCount;
        Vector2 from = SceneBootstrap.CellScreenPoint(5, 5);
        EasyTouch.Swipe(from, from + Vector2.right * 60f, 0.1f);
        for (int frame = 0; frame < 1800 && (Board.inMoveState || frame < 10); frame++)
        {
            Player.Step();
            if (Board.isDoubleSpecial)
            {
                lastComboFrame = Time.frameCount;
                droppedDuringCombo |= Board.activeTiles.Any(t => t.currentTile.TestDropState());
                Assert.Equal(-1, finishedAt);
            }
        }
        Assert.True(lastComboFrame > 0 && finishedAt > lastComboFrame, "combo until " + lastComboFrame + ", settled at " + finishedAt);
        Assert.False(droppedDuringCombo);
        Assert.Empty(Player.Errors);
    }
}
