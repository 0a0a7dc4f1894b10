using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BoardTests
{
    readonly ITestOutputHelper output;
    public BoardTests(ITestOutputHelper output) { this.output = output; }

    static void StartLevel(string id, int seed)
    {
        GameRun.Start(GameRun.NewSaveFolder());
        UnityEngine.Random.InitState(seed);
        Player.Run(0.5f);
        PlayerInput.Click("TouristButton");
        Player.Step();
        Loader.LoadScene("Lv_" + id);
        Player.Run(0.5f);
    }

    [Fact]
    public void Debug1()
    {
        StartLevel("001", 1);
        var tgm = TileGameManager.Instance;
        Tile t = tgm.tileMerge.ReadBoard()[0, 1];
        output.WriteLine("tile " + t + " state " + t.stateMachine.currentState + " can " + tgm.CanMoveTiles());
        Vector2 p = SceneBootstrap.CellScreenPoint(0, 1);
        output.WriteLine("screen " + p.x + "," + p.y + " at " + tgm.TileAt(p));
        var d = new TileStateData { gesture = new Gesture { swipe = EasyTouch.SwipeType.Down } };
        Vector3 pos = t.GetPosition();
        var hit = t.rayCaster.CastRayDown(pos - new Vector3(0, 0.7f, 0), 1f, LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer));
        output.WriteLine("hit " + hit.collider + " size " + t.GetTileSize().y + " swappable " + TileMerge.IsSwappable(t) + " cont " + t.GetCurrentContainer());
        t.GoMoveState(d);
        output.WriteLine("inMove " + tgm.inMoveState + " state " + t.stateMachine.currentState);
        Player.Run(3f);
        output.WriteLine(SceneBootstrap.BoardText());
        output.WriteLine(string.Join("\n", Player.Errors));
    }
}
