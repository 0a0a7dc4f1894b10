// Runs the game on the stand-in player: boots the first scene, then reads one command a line
// from standard input (or --input FILE) and prints what it did. See README.md for the commands.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Exits with 2 on an unknown option, before any setup; every other path, end of input or quit,
    /// returns 0.
    /// </summary>
    static int Main(string[] args)
    {
        string save = "save", input = null, server = null, serverData = "server-data";
        int seed = 0, gameServer = 0;
        bool online = false, social = false;
        // Options are read in pairs, so a last option with no value is dropped: "--seed 5 --log"
        // sets the seed and ignores --log.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--save": save = args[i + 1]; break;
                case "--seed": seed = int.Parse(args[i + 1]); break;
                case "--input": input = args[i + 1]; break;
                case "--server": server = args[i + 1]; break;
                // Any value but "on" turns online play off, and --social works the same way.
                case "--online": online = args[i + 1] == "on"; break;
                case "--social": social = args[i + 1] == "on"; break;
                case "--game-server": gameServer = int.Parse(args[i + 1]); break;
                case "--server-data": serverData = args[i + 1]; break;
                // Only "on" sends Debug.Output to standard output; any other value leaves it as it
                // is.
                case "--log": if (args[i + 1] == "on") Debug.Output = Console.Out; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        // The save folder is made absolute against the current directory before the game reads
        // anything from it.
        Application.persistentDataPath = Path.GetFullPath(save);
        if (gameServer != 0)
        {
            GameServer.Start(gameServer, Path.GetFullPath(serverData));
            server = "http://127.0.0.1:" + gameServer;
        }
        // ServerUrl is written only when an address is known; the two flags below are always
        // written.
        if (server != null) PlayerPrefs.SetString("ServerUrl", server);
        PlayerPrefs.SetInt("ConnectServer", online ? 1 : 0);
        PlayerPrefs.SetInt("FacebookOnPhone", social ? 1 : 0);
        UnityEngine.Random.InitState(seed);
        TextReader commands = input == null ? Console.In : new StreamReader(input);

        // The first scene gets one frame to start before its name is reported.
        Player.Boot(SceneBootstrap.Build, SceneBootstrap.FirstScene);
        Player.Step();
        Report();
        string line;
        while ((line = commands.ReadLine()) != null)
        {
            // The line splits into at most two pieces, the command and the rest, so "swipe 3 4 up"
            // gives "swipe" and "3 4 up".
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and # comments print nothing, not even a report.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "click":
                    Console.WriteLine(PlayerInput.Click(arg) ? "clicked " + arg : "no control to click named " + arg);
                    // A frame runs whether or not the click found its target.
                    Player.Step();
                    break;
                case "touch":
                    Console.WriteLine(PlayerInput.Touch(arg) ? "touched " + arg : "nothing to touch named " + arg);
                    Player.Step();
                    break;
                case "wait":
                    // Invariant culture reads "0.5" the same way in every locale.
                    Player.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    Console.WriteLine("waited " + arg + " s");
                    break;
                case "show":
                    Console.Write(PlayerInput.Show());
                    Console.Write(SceneBootstrap.BoardText());
                    break;
                case "level":
                    // One life is spent before the scene loads, so "level 012" costs a life and
                    // loads Lv_012.
                    GameManager.Instance().EnergySystem.RemoveEnergy(1);
                    Loader.LoadScene("Lv_" + arg);
                    Player.Run(0.5f);
                    break;
                case "swipe":
                    string[] swipe = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // One or two words scroll the map; anything else goes to the cell swipe, which
                    // answers with its usage unless it gets exactly three.
                    Console.WriteLine(swipe.Length >= 1 && swipe.Length <= 2 ? SwipeMap(swipe) : SwipeCell(swipe));
                    break;
                case "tap":
                    string[] cell = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // The cell is checked before int.Parse, so a bad cell prints the usage instead
                    // of throwing.
                    if (cell.Length != 2 || !OnBoard(cell[0], cell[1])) { Console.WriteLine("tap ROW COL (a cell of the board)"); break; }
                    EasyTouch.Tap(SceneBootstrap.CellScreenPoint(int.Parse(cell[0]), int.Parse(cell[1])));
                    Console.WriteLine("tapped " + arg);
                    break;
                case "quit":
                    Application.Quit();
                    return 0;
                default:
                    Console.WriteLine("commands: click NAME | touch NAME | wait SECONDS | show | level ID | swipe up|down [SECONDS] | swipe ROW COL up|down|left|right | tap ROW COL | quit");
                    break;
            }
            Report();
            // Any command that quits the game ends the run after its report.
            if (Application.hasQuit)
            {
                Console.WriteLine("the game quit");
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns false when there is no board manager or either number fails to parse; with 3 rows,
    /// row 3 is already off the board.
    /// </summary>
    static bool OnBoard(string row, string column)
    {
        var rows = TileGameManager.Instance == null ? null : TileGameManager.Instance.containerRowList;
        return int.TryParse(row, out int r) && int.TryParse(column, out int c) && rows != null && r >= 0 && r < rows.Count && c >= 0 && c < rows[r].rowContainers.Count;
    }

    /// <summary>A finger drawn up or down the middle of the screen over the seconds given (0.2, a
    /// flick, by default), then a second of frames, as the map scrolls and glides.</summary>
    static string SwipeMap(string[] words)
    {
        if (words[0] != "up" && words[0] != "down") return "swipe up|down [SECONDS]";
        float length = words.Length > 1 ? float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 0.2f;
        // "up" draws from y 300 to 660 and "down" from 660 to 300, both at x 320.
        float from = words[0] == "up" ? 300f : 660f;
        EasyTouch.Swipe(new Vector2(320f, from), new Vector2(320f, 960f - from), length);
        Player.Run(1f);
        return "swiped " + words[0];
    }

    /// <summary>A finger drawn from a board cell one cell's width in a direction, then frames run
    /// until the move has settled (30 s at most).</summary>
    static string SwipeCell(string[] words)
    {
        var directions = new System.Collections.Generic.Dictionary<string, Vector2> { { "up", Vector2.up }, { "down", -Vector2.up }, { "left", -Vector2.right }, { "right", Vector2.right } };
        if (words.Length != 3 || !OnBoard(words[0], words[1]) || !directions.ContainsKey(words[2])) return "swipe ROW COL up|down|left|right (a cell of the board)";
        Vector2 from = SceneBootstrap.CellScreenPoint(int.Parse(words[0]), int.Parse(words[1]));
        EasyTouch.Swipe(from, from + directions[words[2]] * 60f, 0.1f);
        // Frames are stepped only while a move is running, so a swipe that starts no move returns
        // after the 0.1 s below.
        for (int frame = 0; frame < 1800 && TileGameManager.Instance.inMoveState; frame++) Player.Step();
        Player.Run(0.1f);
        return "swiped " + string.Join(" ", words);
    }

    /// <summary>
    /// These hold what Report last printed: the scene name, and how many of Player.Errors have been
    /// shown.
    /// </summary>
    static string scene = "";
    static int errors;

    static void Report()
    {
        // Prints only the errors added since the previous report.
        for (; errors < Player.Errors.Count; errors++) Console.WriteLine("error: " + Player.Errors[errors]);
        if (Player.LoadedScene == scene) return;
        scene = Player.LoadedScene;
        Console.WriteLine("scene: " + scene);
    }
}
