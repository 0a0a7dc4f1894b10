using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Blockers and the other cell kinds on the shipped levels: rows 7 to 13 of 002 and 004, whose
// layouts fix every tile so that the swipes below make the lines they are named for, and the
// timed level 005.
public class BlockerTests
{
    static TileGameManager Board { get { return TileGameManager.Instance; } }

    static void StartLevel(string id)
    {
        GameRun.Start(GameRun.NewSaveFolder());
        Random.InitState(1);
        Player.Run(0.5f);
        Assert.True(PlayerInput.Click("TouristButton"));
        Player.Step();
        Loader.LoadScene("Lv_" + id);
        Player.Run(1f);
    }

    static TileContainerBase Cell(int r, int c) { return Board.containerRowList[r].rowContainers[c]; }
    static Tile At(int r, int c) { return Cell(r, c).GetCurrentTile(); }
    static List<BlockerTypeEnum> BlockersAt(int r, int c) { return Cell(r, c).GetCurrentBlockers().Select(b => b.blockerType).ToList(); }
    static bool AnyTile(TileTypeEnum type) { return Board.activeTiles.Any(t => t.gameObject.activeSelf && t.tileType == type); }

    /// <summary>A finger drawn from a cell one cell's width in a direction, then frames until
    /// the board has settled.</summary>
    static void Swipe(int r, int c, Vector2 direction)
    {
        // The HUD's aim banner holds the tiles for the level's first seconds.
        for (int frame = 0; frame < 600 && Board.gameStateEnum != GameStateEnum.None; frame++) Player.Step();
        Vector2 from = SceneBootstrap.CellScreenPoint(r, c);
        EasyTouch.Swipe(from, from + direction * 60f, 0.1f);
        for (int frame = 0; frame < 1800 && (Board.inMoveState || frame < 30); frame++) Player.Step();
        Player.Run(0.5f);
    }

    [Fact]
    public void IceCracksUnderAMatchHeavyIceFirstToIceStoneCracksBesideItAndTheCountsFallOncePerHit()
    {
        StartLevel("004");
        Assert.Equal(3, Board.GetIceCount());
        Assert.Equal(6, Board.GetStoneCount());
        Assert.Contains("[Durability]\n  \"3\"", PlayerInput.Show());
        List<int> ice = new List<int>(), stone = new List<int>();
        Board.OnIceChangeEvent += ice.Add;
        Board.OnStoneChangeEvent += stone.Add;

        Swipe(12, 2, -Vector2.up);

        Assert.Equal(1, Board.moves);
        Assert.Empty(BlockersAt(13, 1));
        Assert.Equal(new[] { BlockerTypeEnum.Ice }, BlockersAt(13, 2));
        Assert.Equal(new[] { BlockerTypeEnum.CrackedStone }, BlockersAt(13, 3));
        Assert.Equal(new[] { 1, 2 }, ice);
        Assert.Equal(new[] { 1 }, stone);
        // the stone's cell stays empty under it while the cells beside it refill
        Assert.Null(At(13, 3));
        Assert.NotNull(At(13, 0));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ACagedTileCannotMoveAMatchFreesItStonesBreakAndWearDownAndTheEvilEyeFreezesAndThawsWithTheMoves()
    {
        StartLevel("004");
        Tile caged = At(13, 0);
        Swipe(13, 0, Vector2.right);
        Assert.Equal(0, Board.moves);
        Assert.Same(caged, At(13, 0));

        Swipe(12, 2, -Vector2.up);
        Assert.Empty(BlockersAt(13, 0));
        Assert.Same(caged, At(13, 0));
        Assert.False(Cell(13, 0).isCaged);
        Assert.True(At(12, 5).isBlocked);
        Assert.True(Cell(11, 4).isObstacle);
        Swipe(12, 5, Vector2.right);
        Assert.Equal(1, Board.moves);

        Swipe(10, 4, Vector2.up);
        Assert.Equal(2, Board.moves);
        Assert.Empty(BlockersAt(8, 4));
        Assert.NotNull(At(8, 4));
        Assert.DoesNotContain(Cell(8, 4), Board.obstacleContainers);
        Assert.InRange(Cell(8, 6).GetCurrentBlockers()[0]._currentBlocker.durability, 1, 2);
        Player.Run(1f);
        Assert.False(At(12, 5).isBlocked);
        Assert.False(Cell(11, 4).isObstacle);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AnEvilEyeBrokenWhileItsNeighboursAreFrozenReleasesThem()
    {
        StartLevel("004");
        Swipe(12, 2, -Vector2.up);
        Assert.True(At(12, 5).isBlocked);
        GameManager.Instance().ItemSystem.AddItemNotSentServer(ItemType.Hammer, 1);
        Assert.True(PlayerInput.Click("LevelItemHammer"));
        EasyTouch.Tap(SceneBootstrap.CellScreenPoint(12, 4));
        Player.Run(3f);

        Assert.Empty(BlockersAt(12, 4));
        Assert.False(At(12, 5).isBlocked);
        Assert.False(Cell(11, 4).isObstacle);
        Assert.False(Cell(11, 4).isBookedByEye);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ACageHiddenAndShownAgainStillBreaksWhenItsTileIsMatched()
    {
        StartLevel("004");
        GameObject cage = Cell(13, 0).GetCurrentBlockers()[0].gameObject;
        cage.SetActive(false);
        cage.SetActive(true);

        Swipe(12, 2, -Vector2.up);
        Assert.Empty(BlockersAt(13, 0));
        Assert.False(Cell(13, 0).isCaged);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AStripesSweepCracksTheDoubleObstacleAndStopsAtTheWebItClearsBeforeTheQuicksand()
    {
        StartLevel("002");
        Swipe(10, 3, Vector2.up);
        Assert.Equal(TileTypeEnum.SpecialHorizon, At(9, 3).tileType);
        Tile quicksand = At(9, 6);
        Tile obstacle = At(9, 0);

        Swipe(11, 3, Vector2.up);

        Assert.False(AnyTile(TileTypeEnum.SpiderWeb));
        Assert.False(Cell(9, 5).isSpidered);
        Assert.Same(quicksand, At(9, 6));
        Assert.Same(obstacle, At(9, 0));
        Assert.Equal(TileTypeEnum.DoubleObstacle, obstacle.tileType);
        obstacle.Destruct(new TileStateData());
        quicksand.Destruct(new TileStateData());
        Player.Run(1f);
        Assert.False(AnyTile(TileTypeEnum.DoubleObstacle));
        Assert.False(AnyTile(TileTypeEnum.QuickSand));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ADropItemReachingTheBottomIsCollectedAndAColourClearTakesTheStarOfItsColour()
    {
        StartLevel("002");
        Swipe(12, 4, -Vector2.up);
        Assert.Equal(1, Board.GetCollectedCount(ItemTypeEnum.Cake));
        Assert.False(AnyTile(TileTypeEnum.Item));

        StartLevel("002");
        Assert.Equal(TileElementEnum.TileMashroom, At(7, 1).tileElementType);
        Swipe(7, 0, Vector2.right);
        Assert.False(AnyTile(TileTypeEnum.ColorStar));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheCollectLevelsCountFallsAsItsDroppedCarrotsAreCollectedAndMeetingItWins()
    {
        StartLevel("008");
        // Each column that loses a tile refills with one of the level's three carrots while any is
        // due; the bottom row goes until they have fallen there and been collected.
        for (int round = 0; round < 12 && Board.GetCollectedCount(ItemTypeEnum.Carrot) < 3; round++)
        {
            int left = 3 - Board.GetCollectedCount(ItemTypeEnum.Carrot);
            Assert.Contains("sprite Carrot\n  \"" + left + "\"", GameRun.Panel("MenuPanel"));
            for (int c = 0; c < 7; c++) if (At(6, c).tileType != TileTypeEnum.Item) At(6, c).Destruct(new TileStateData());
            Player.Run(1.5f);
        }
        Assert.Equal(3, Board.GetCollectedCount(ItemTypeEnum.Carrot));
        Player.Run(2f);
        Assert.Contains("[WinTipsPanel]", PlayerInput.Show());
        Assert.True(ConfigContext.Instance.GetPlayerInfoByID("008").passed);
        Assert.Empty(Player.Errors);
    }

    /// <summary>Swipes the first of the two tiles the board would hint toward the second.</summary>
    static void PlayAMove()
    {
        Tile[] move = Board.tileMerge.FindPotentialMove();
        Vector3 d = move[1].GetPosition() - move[0].GetPosition();
        TileContainerBase from = move[0].GetCurrentContainer();
        int r = Board.containerRowList.FindIndex(row => row.rowContainers.Contains(from));
        Swipe(r, Board.containerRowList[r].rowContainers.IndexOf(from), new Vector2(d.x, d.y));
    }

    [Fact]
    public void ATimeBonusGivesTimeTheDiscolourTileChangesAndTheTimeBombBurnsDownAndGoesOff()
    {
        StartLevel("005");
        int awards = 0;
        Board.OnShowAwardTimeEvent += () => awards++;
        Tile bomb = Board.activeTiles.Single(t => t.tileType == TileTypeEnum.TimeBomb);
        Tile discolour = Board.activeTiles.Single(t => t.tileType == TileTypeEnum.DiscolourTile);
        TileElementEnum colour = discolour.tileElementType;
        int left = Board.GetLimit() - Board.elapsedTime;

        Board.activeTiles.Single(t => t.tileType == TileTypeEnum.TimeBonus).Destruct(new TileStateData());
        Player.Run(0.5f);
        Assert.Equal(1, awards);
        Assert.InRange(Board.GetLimit() - Board.elapsedTime, left + 4, left + 5);

        PlayAMove();
        Assert.Equal(colour, discolour.previousElement);
        Assert.NotEqual(colour, discolour.tileElementType);
        Assert.Equal(4, bomb.durability);
        Assert.Contains("[Fuse]\n  \"4\"", PlayerInput.Show());

        bomb.durability = 1;
        PlayAMove();
        Assert.False(AnyTile(TileTypeEnum.TimeBomb));
        Assert.Empty(Player.Errors);
    }
}
