using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Builds each scene's root objects when the engine loads it by name, as the scene files would:
/// the login scene first (with the managers that live for the whole game), then "UITest" (the
/// map) and "Lv_<id>" (a level: its board from the level's entry in Config/Level_Config). Every
/// scene has an NGUI root with its camera and a CurveLibrary holding the exception toast.
/// </summary>
public static class SceneBootstrap
{
	public const string FirstScene = "Login";

	/// <summary>
	/// The number of levels in Config/Level_Config; it must change with that file.
	/// </summary>
	private const int LEVEL_COUNT = 9;

	public static void Build(string sceneName)
	{
		if(TileGameManager.Instance != null && !sceneName.StartsWith("Lv_"))
		{
			TileGameManager.Instance.ExitLevel();
		}
		if(sceneName.StartsWith("Lv_"))
		{
			BuildUI();
			BuildLevel(sceneName.Substring(3));
			PanelController.DisplayPanel(UIPanelEnum.MenuPanel);
			ConditionManager.Instance.StartLevel(TileGameManager.Instance.levelInfoData);
		}
		else if(sceneName == FirstScene)
		{
			BuildManagers();
			BuildUI();
			PanelController.DisplayPanel(UIPanelEnum.LoginPanel);
		}
		else if(sceneName == "UITest")
		{
			BuildMap();
			BuildUI();
			PanelController.DisplayPanel(UIPanelEnum.MapPanel);
		}
	}

	private static void BuildManagers()
	{
		if(GameManager.Instance() != null)
		{return;}
		GameObject go = new GameObject("GameManager");
		Object.DontDestroyOnLoad(go);
		TileGameManager tileGameManager = go.AddComponent<TileGameManager>();
		// Settings the host saves: talk to the game server, sign in through the phone's social SDK.
		tileGameManager.isConnectServer = PlayerPrefs.GetInt("ConnectServer", 0) == 1;
		tileGameManager.isFacebookOnPhone = PlayerPrefs.GetInt("FacebookOnPhone", 0) == 1;
		tileGameManager.idCount = LEVEL_COUNT;
		go.AddComponent<GameConfigManager>().currentConfigName = GameConfigEnum.Default;
		go.AddComponent<ConnectionManager>();
		go.AddComponent<GameManager>();
	}

	private static void BuildUI()
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();

		GameObject library = new GameObject("CurveLibrary");
		library.transform.parent = root.transform;
		GameObject toast = new GameObject("ExceptionTran");
		toast.transform.parent = library.transform;
		UISprite background = toast.AddComponent<UISprite>();
		background.spriteName = "Exception_BG";
		background.enabled = false;
		GameObject label = new GameObject("Label");
		label.transform.parent = toast.transform;
		toast.AddComponent<ExceptionTran>().label = label.AddComponent<UILabel>();
		toast.GetComponent<ExceptionTran>().label.enabled = false;

		CurveLibrary curves = library.AddComponent<CurveLibrary>();
		curves.curve01 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
		curves.curve02 = AnimationCurve.Linear(0f, 1f, 1f, 1.1f);
		curves.curve03 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.6f, 1.2f), new Keyframe(1f, 1f));
		curves.curve04 = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		curves.curve05 = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		curves.curve06 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.05f), new Keyframe(1f, 1f));
		curves.curve07 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, -0.05f), new Keyframe(1f, 1f));
		curves.curve10 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, -0.05f), new Keyframe(1f, 1f));
	}

	/// <summary>
	/// The map's world: the tk2d camera it scrolls (also the main camera), the paths the levels
	/// lie on, and BackGroundControl with the parents of its buttons, tiles, clouds, gifts and
	/// avatars, the player's own avatar among them.
	/// </summary>
	private static void BuildMap()
	{
		GameObject camera = new GameObject("tk2dCamera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.localPosition = new Vector3(0f, -9f, -7f);

		GameObject paths = new GameObject("PhotoPath");
		paths.SetActive(false);
		PhotoPath photoPath = paths.AddComponent<PhotoPath>();
		// Path 1 holds the levels under 97, a ninety-sixth of it (3 units) apart.
		photoPath.tweenPath01 = paths.AddComponent<LeanTweenPath>();
		photoPath.tweenPath01.vec3 = new Vector3[] { new Vector3(0f, -9f, 0f), new Vector3(3f, 87f, 0f), new Vector3(-3f, 183f, 0f), new Vector3(0f, 279f, 0f) };
		photoPath.tweenPath02 = paths.AddComponent<LeanTweenPath>();
		photoPath.tweenPath02.vec3 = new Vector3[] { new Vector3(0f, 279f, 0f), new Vector3(3f, 291f, 0f), new Vector3(-3f, 303f, 0f), new Vector3(0f, 315f, 0f) };
		paths.SetActive(true);

		GameObject map = new GameObject("BackGroundControl");
		map.SetActive(false);
		BackGroundControl control = map.AddComponent<BackGroundControl>();
		control._bgParent = MapPart(map, "Background");
		control._levelParent = MapPart(map, "Levels");
		control._cloudsParent = MapPart(map, "Clouds");
		control._giftTran = MapPart(map, "Gifts");
		control.friendParent = MapPart(map, "Players");
		Transform me = MapPart(control.friendParent.gameObject, "Me");
		me.gameObject.AddComponent<tk2dSprite>().spriteName = "Player_Me";
		control._playerSelf = me.gameObject.AddComponent<PlayerPosInfo>();
		map.SetActive(true);
	}

	private static Transform MapPart(GameObject parent, string name)
	{
		GameObject part = new GameObject(name);
		part.transform.parent = parent.transform;
		return part.transform;
	}

	/// <summary>
	/// The level layout's cell characters: a colour letter places a tile of that colour.
	/// </summary>
	private const string COLOURS = "FLMSTW";

	/// <summary>
	/// A level scene: its cameras, the object tagged GameManager with the board's TileConfigData
	/// and ConditionConfig, the cells under ContainerGroup on the TileContainer layer (a spawner
	/// atop each column that reaches the top), the placed tiles (random colours, making no line,
	/// where the layout leaves the colour open) and an empty BlockerGroup.
	/// </summary>
	private static void BuildLevel(string id)
	{
		LocalLevelData local = null;
		TextAsset ta = Resources.Load("Config/Level_Config") as TextAsset;
		foreach(LocalLevelData data in UniShare.Json.JsonReader.Deserialize<LocalLevelData[]>(ta.text))
		{
			if(data.id == id)
			{local = data;}
		}
		LevelInfoData info = ConfigContext.Instance == null ? null : ConfigContext.Instance.GetLevelInfoByID(id);
		if(info == null)
		{
			info = new LevelInfoData();
			info.id = id;
			info.Copy(local, 0);
		}

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 7f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		GameObject bottomCamera = new GameObject("ButtomCamera");
		bottomCamera.tag = "ButtomCamera";
		bottomCamera.AddComponent<Camera>();
		bottomCamera.transform.position = new Vector3(0f, 0f, -10f);

		GameObject manager = new GameObject("TileConfig");
		manager.tag = GameTagEnum.GameManager.ToString();
		manager.SetActive(false);
		TileConfigData config = manager.AddComponent<TileConfigData>();
		config.speedMode = SpeedConfigEnum.Normal;
		SpeedConfigModel speed = new SpeedConfigModel();
		speed.speedScheme = SpeedConfigEnum.Normal;
		speed.spawnPause = 0.05f;
		speed.dropPause = 0.05f;
		speed.destroyPause = 0.2f;
		speed.slidePause = 0.05f;
		speed.slideCheckPause = 0.05f;
		speed.matchCheckPause = 0.1f;
		config.speedSchemes = new List<SpeedConfigModel> { speed };
		config.hintTime = 5f;
		ConditionConfig condition = manager.AddComponent<ConditionConfig>();
		condition.tileElementCount = info.tileElementCount;
		condition.levelType = info.levelType;
		if(local != null && local.tileColorProbablityList != null)
		{condition.tileColorProbablityList = local.tileColorProbablityList;}
		manager.SetActive(true);

		TileGameManager.Instance.InitLevel(info, config);
		AssetLibrary.Instance.InitObjectPool();

		List<string> rows = local == null || local.board == null || local.board.Count == 0 ? new List<string> { "........", "........", "........", "........", "........", "........", "........", "........" } : local.board;
		int width = rows[0].Length;
		GameObject group = new GameObject("ContainerGroup");
		group.AddComponent<ContainerGroup>();
		for(int c = 0; c < width; c++)
		{
			if(rows[0][c] != '#')
			{
				TileContainerBase spawnerCell = AddCell(group, -1, c, rows.Count, width, TileContainerTypeEnum.Spawner);
				PlaceTile(spawnerCell, TileTypeEnum.Spawner, TileElementEnum.None);
			}
		}
		// The layout's fixed colours first, so that a random colour checks them too.
		TileElementEnum[,] placed = new TileElementEnum[rows.Count, width];
		for(int r = 0; r < rows.Count; r++)
		{
			for(int c = 0; c < width; c++)
			{placed[r, c] = (TileElementEnum)(COLOURS.IndexOf(rows[r][c]) + 1);}
		}
		for(int r = 0; r < rows.Count; r++)
		{
			ContainerRow row = new ContainerRow();
			TileGameManager.Instance.containerRowList.Add(row);
			for(int c = 0; c < width; c++)
			{
				char cell = rows[r][c];
				TileContainerBase container = AddCell(group, r, c, rows.Count, width, cell == '#' ? TileContainerTypeEnum.Solid : TileContainerTypeEnum.Normal);
				row.rowContainers.Add(container);
				if(cell == '#' || cell == ' ')
				{continue;}
				TileTypeEnum type = cell == '-' ? TileTypeEnum.SpecialHorizon : cell == '|' ? TileTypeEnum.SpecialVertical
					: cell == '+' ? TileTypeEnum.MatchT : cell == '*' ? TileTypeEnum.MatchFive : TileTypeEnum.Normal;
				TileElementEnum element = COLOURS.IndexOf(cell) >= 0 ? (TileElementEnum)(COLOURS.IndexOf(cell) + 1) : TileElementEnum.None;
				if(element == TileElementEnum.None && type != TileTypeEnum.MatchFive)
				{
					do
					{element = condition.RandomElement();}
					while(Same(placed, r, c, 0, -1, element) + Same(placed, r, c, 0, 1, element) >= 2 || Same(placed, r, c, -1, 0, element) + Same(placed, r, c, 1, 0, element) >= 2);
				}
				ItemTypeEnum item = ItemTypeEnum.None;
				type = KindAt(cell, local == null || local.blockers == null || r >= local.blockers.Count || c >= local.blockers[r].Length ? '.' : local.blockers[r][c], type, ref element, ref item);
				placed[r, c] = element;
				PlaceTile(container, type, element, item);
			}
		}
		new GameObject("BlockerGroup").AddComponent<BlockerGroup>();
		PlaceBlockers(local == null ? null : local.blockers);
		if(info.levelType == LevelEnum.Battle)
		{BuildActors();}
	}

	/// <summary>
	/// How many cells in a row beside (r, c), going (dr, dc), hold the colour e.
	/// </summary>
	private static int Same(TileElementEnum[,] placed, int r, int c, int dr, int dc, TileElementEnum e)
	{
		int n = 0;
		for(r += dr, c += dc; r >= 0 && c >= 0 && r < placed.GetLength(0) && c < placed.GetLength(1) && placed[r, c] == e; r += dr, c += dc)
		{n++;}
		return n;
	}

	/// <summary>
	/// The layout's characters for the blocker tiles and the drop items, and the blocker layer's
	/// marks that make a coloured tile a time bomb, time bonus or discolour tile (legend in the
	/// README). A lower-case colour letter places a colour star of that colour.
	/// </summary>
	private const string KINDS = "@~%!?&";
	private static readonly TileTypeEnum[] KIND_TYPES = { TileTypeEnum.SpiderWeb, TileTypeEnum.QuickSand, TileTypeEnum.DoubleObstacle, TileTypeEnum.TimeBomb, TileTypeEnum.TimeBonus, TileTypeEnum.DiscolourTile };
	private const string ITEMS = "achkp";
	private static readonly ItemTypeEnum[] ITEM_TYPES = { ItemTypeEnum.Apple, ItemTypeEnum.Carrot, ItemTypeEnum.Heart, ItemTypeEnum.Cake, ItemTypeEnum.FryingPan };
	/// <summary>
	/// The blocker layer: ice, heavy ice, stone, cracked stone, cage, evil eye; a digit is a special
	/// stone that takes that many hits.
	/// </summary>
	private const string BLOCKERS = "iIsxce";
	private static readonly BlockerTypeEnum[] BLOCKER_TYPES = { BlockerTypeEnum.Ice, BlockerTypeEnum.HeavyIce, BlockerTypeEnum.Stone, BlockerTypeEnum.CrackedStone, BlockerTypeEnum.Cage, BlockerTypeEnum.EvilEye };

	private static TileTypeEnum KindAt(char cell, char over, TileTypeEnum type, ref TileElementEnum element, ref ItemTypeEnum item)
	{
		if(COLOURS.ToLower().IndexOf(cell) >= 0)
		{
			element = (TileElementEnum)(COLOURS.ToLower().IndexOf(cell) + 1);
			return TileTypeEnum.ColorStar;
		}
		if(ITEMS.IndexOf(cell) >= 0)
		{
			item = ITEM_TYPES[ITEMS.IndexOf(cell)];
			type = TileTypeEnum.Item;
		}
		type = KINDS.IndexOf(cell) >= 0 && KINDS.IndexOf(cell) < 3 ? KIND_TYPES[KINDS.IndexOf(cell)] : type;
		type = KINDS.IndexOf(over) >= 3 && type == TileTypeEnum.Normal ? KIND_TYPES[KINDS.IndexOf(over)] : type;
		if(type == TileTypeEnum.SpiderWeb || type == TileTypeEnum.QuickSand || type == TileTypeEnum.DoubleObstacle || type == TileTypeEnum.Item)
		{element = TileElementEnum.None;}
		return type;
	}

	/// <summary>
	/// A blocker from the pool over each marked cell of the blocker layer; the ice and stone the
	/// level takes to clear are counted from them, and are the level's targets when it has any.
	/// </summary>
	private static void PlaceBlockers(List<string> layer)
	{
		List<BlockerTypeEnum> placed = new List<BlockerTypeEnum>();
		for(int r = 0; layer != null && r < layer.Count; r++)
		{
			for(int c = 0; c < layer[r].Length; c++)
			{
				char mark = layer[r][c];
				if(BLOCKERS.IndexOf(mark) < 0 && !char.IsDigit(mark))
				{continue;}
				GameObject go = AssetLibrary.Instance.GetTileBlockerList().Find(b => !b.activeSelf);
				go.transform.position = TileGameManager.Instance.containerRowList[r].rowContainers[c].GetPosition();
				Blocker blocker = go.GetComponent<Blocker>();
				blocker.durability = char.IsDigit(mark) ? mark - '0' : 1;
				go.SetActive(true);
				go.GetComponentInChildren<tk2dTextMesh>().text = char.IsDigit(mark) ? mark.ToString() : "";
				blocker.SetEditorBlockerType(char.IsDigit(mark) ? BlockerTypeEnum.SpecialStone : BLOCKER_TYPES[BLOCKERS.IndexOf(mark)]);
				for(int i = 0; i < blocker.durability; i++)
				{placed.Add(blocker.blockerType);}
			}
		}
		TileGameManager.Instance.CountBlockers(placed);
		ConditionConfig.Instance.collectIce = TileGameManager.Instance.GetIceCount() > 0;
		ConditionConfig.Instance.collectStone = TileGameManager.Instance.GetStoneCount() > 0;
	}

	/// <summary>
	/// A battle level's actors above the board, where the battle camera sees them: the princess
	/// and the witch from the asset library's pools under one parent, linked a frame later, once
	/// both have started.
	/// </summary>
	private static void BuildActors()
	{
		Transform root = new GameObject("Actors").transform;
		root.position = new Vector3(0f, 3.5f, 0f);
		Princess princess = SpawnActor(AssetLibrary.Instance.GetHamsterPrefab(), root, -2f).GetComponent<Princess>();
		Witch witch = SpawnActor(AssetLibrary.Instance.GetEvilnessPrefab(), root, 2f).GetComponent<Witch>();
		ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
		{
			princess.Init();
			witch.Init();
		});
	}

	private static GameObject SpawnActor(Transform prefab, Transform root, float x)
	{
		GameObject actor = ObjectPoolManager.Spawn(prefab.gameObject);
		actor.transform.parent = root;
		actor.transform.localPosition = new Vector3(x, 0f, 0f);
		actor.GetComponent<Actor>().root = root;
		return actor;
	}

	private static TileContainerBase AddCell(GameObject group, int r, int c, int height, int width, TileContainerTypeEnum type)
	{
		GameObject cell = new GameObject("Container " + r + " " + c);
		cell.layer = LayerMask.NameToLayer(LayerMaskEnum.TileContainer.ToString());
		cell.transform.parent = group.transform;
		cell.transform.position = CellPosition(r, c, height, width);
		cell.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
		TileContainerBase container = cell.AddComponent<TileContainerBase>();
		container.containerType = type;
		return container;
	}

	private static void PlaceTile(TileContainerBase container, TileTypeEnum type, TileElementEnum element, ItemTypeEnum item = ItemTypeEnum.None)
	{
		GameObject go = ObjectPoolManager.Spawn((AssetLibrary.Instance.GetTilePrefab(type) ?? AssetLibrary.Instance.GetTilePrefab()).gameObject);
		go.transform.position = Vector3Helper.ModifyZ(container.GetPosition(), TileGameManager.Instance.configData.tileLayer);
		Tile tile = go.GetComponent<Tile>();
		tile.SetInitSpawn(type, element, item);
		if(type != TileTypeEnum.Spawner)
		{TileGameManager.Instance.activeTiles.Add(tile);}
	}

	private static Vector3 CellPosition(int r, int c, int height, int width)
	{
		return new Vector3(c - (width - 1) * 0.5f, (height - 1) * 0.5f - r, 0f);
	}

	/// <summary>
	/// Where a board cell (row and column from the top left) shows on the screen.
	/// </summary>
	public static Vector2 CellScreenPoint(int row, int column)
	{
		List<ContainerRow> rows = TileGameManager.Instance.containerRowList;
		return Camera.main.WorldToScreenPoint(rows[row].rowContainers[column].GetPosition());
	}

	/// <summary>
	/// The board as a player sees it: the score, the moves (or seconds) left, one mark a cell (a
	/// colour letter, then - | + for a stripe or T tile; * the rainbow tile, # a hole, . an empty
	/// cell), a board with no move being reshuffled, and the hinted move once one shows.
	/// </summary>
	public static string BoardText()
	{
		TileGameManager manager = TileGameManager.Instance;
		if(manager == null || manager.containerRowList.Count == 0)
		{return "";}
		StringBuilder text = new StringBuilder();
		bool timed = manager.levelInfoData.countType == CountEnum.Times;
		text.AppendLine("board: score " + manager.score + "  " + (timed ? "time left " + (manager.GetLimit() - manager.elapsedTime) : "moves left " + (manager.GetLimit() - manager.moves)));
		text.Append("   ");
		for(int c = 0; c < manager.containerRowList[0].rowContainers.Count; c++)
		{text.Append(" " + c.ToString().PadRight(2));}
		text.AppendLine();
		Tile[,] board = manager.tileMerge.ReadBoard();
		for(int r = 0; r < manager.containerRowList.Count; r++)
		{
			text.Append(r.ToString().PadLeft(2) + " ");
			for(int c = 0; c < manager.containerRowList[r].rowContainers.Count; c++)
			{
				TileContainerBase cell = manager.containerRowList[r].rowContainers[c];
				text.Append(" " + (cell.containerType == TileContainerTypeEnum.Solid ? "# " : Mark(board[r, c])));
			}
			text.AppendLine();
		}
		text.Append(BlockerText());
		if(manager.reshuffling)
		{text.AppendLine("no possible move: reshuffling");}
		if(manager.hintTiles != null)
		{text.AppendLine("hint: " + Where(manager.hintTiles[0]) + " with " + Where(manager.hintTiles[1]));}
		return text.ToString();
	}

	/// <summary>
	/// The blockers on the board's cells in the blocker layer's characters (a special stone by the
	/// hits it still takes; z marks a tile the evil eye froze, !N a time bomb's moves left), with
	/// the ice and stone hits left of the level's (nothing when the board shows none), and the drop
	/// items collected.
	/// </summary>
	private static string BlockerText()
	{
		StringBuilder text = new StringBuilder();
		int ice = 0, stone = 0;
		bool any = false;
		foreach(ContainerRow row in TileGameManager.Instance.containerRowList)
		{
			text.Append("   ");
			foreach(TileContainerBase cell in row.rowContainers)
			{
				string marks = "";
				foreach(Blocker b in cell.GetCurrentBlockers())
				{
					int hits = b.blockerType == BlockerTypeEnum.SpecialStone ? b._currentBlocker.durability : b.blockerType == BlockerTypeEnum.HeavyIce || b.blockerType == BlockerTypeEnum.Stone ? 2 : 1;
					ice += b.blockerType == BlockerTypeEnum.Ice || b.blockerType == BlockerTypeEnum.HeavyIce ? hits : 0;
					stone += b.blockerType == BlockerTypeEnum.Stone || b.blockerType == BlockerTypeEnum.CrackedStone || b.blockerType == BlockerTypeEnum.SpecialStone ? hits : 0;
					marks += b.blockerType == BlockerTypeEnum.SpecialStone ? hits.ToString() : BLOCKERS[System.Array.IndexOf(BLOCKER_TYPES, b.blockerType)].ToString();
				}
				Tile frozen = cell.GetCurrentTile();
				marks += frozen != null && frozen.isBlocked ? "z" : "";
				marks += frozen != null && frozen.tileType == TileTypeEnum.TimeBomb ? "!" + frozen.durability : "";
				any |= marks.Length > 0;
				text.Append(" " + marks.PadRight(2));
			}
			text.AppendLine();
		}
		string collected = "";
		foreach(ItemTypeEnum item in ITEM_TYPES)
		{collected += TileGameManager.Instance.GetCollectedCount(item) > 0 ? "collected " + item + " " + TileGameManager.Instance.GetCollectedCount(item) + "\n" : "";}
		return (any ? "blockers: ice left " + ice + " of " + TileGameManager.Instance.GetIceCount() + ", stone left " + stone + " of " + TileGameManager.Instance.GetStoneCount() + "\n" + text : "") + collected;
	}

	private static string Mark(Tile t)
	{
		if(t == null)
		{return ". ";}
		string colour = t.tileElementType >= TileElementEnum.TileFire && t.tileElementType <= TileElementEnum.TileWater ? COLOURS[(int)t.tileElementType - 1].ToString() : "";
		switch(t.tileType)
		{
			case TileTypeEnum.Normal: return colour + " ";
			case TileTypeEnum.SpecialHorizon: return colour + "-";
			case TileTypeEnum.SpecialVertical: return colour + "|";
			case TileTypeEnum.MatchT: return colour + "+";
			case TileTypeEnum.MatchFive:
			case TileTypeEnum.Super: return "* ";
			case TileTypeEnum.ColorStar: return colour.ToLower() + "*";
			case TileTypeEnum.Item: return ITEMS[System.Array.IndexOf(ITEM_TYPES, t.itemType) < 0 ? 0 : System.Array.IndexOf(ITEM_TYPES, t.itemType)] + " ";
			default: return System.Array.IndexOf(KIND_TYPES, t.tileType) < 0 ? t.tileType.ToString().Substring(0, 2).ToLower() : KINDS[System.Array.IndexOf(KIND_TYPES, t.tileType)] + colour.PadRight(1);
		}
	}

	private static string Where(Tile t)
	{
		List<ContainerRow> rows = TileGameManager.Instance.containerRowList;
		for(int r = 0; r < rows.Count; r++)
		{
			int c = rows[r].rowContainers.IndexOf(t.GetCurrentContainer());
			if(c >= 0)
			{return r + " " + c;}
		}
		return "?";
	}
}
