using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The board's match bookkeeping: it finds the lines of three or more tiles of one colour, in
/// rows and columns, and resolves them (four makes a stripe, a T or L makes a T tile, five makes
/// the rainbow tile, at the tile the player moved), drops and refills the columns, slides tiles
/// into cells nothing can fall into, finds a possible move and reshuffles. containersToBeProcessed
/// holds the cells a running sweep has claimed; nothing refills them and the board does not
/// settle while any is held.
/// </summary>
public class TileMerge
{
	public List<TileContainerBase> containersToBeProcessed = new List<TileContainerBase>();
	public List<Tile> currentMatchedTiles = new List<Tile>();
	public bool merging;
	private Dictionary<ItemTypeEnum, int> _dropped = new Dictionary<ItemTypeEnum, int>();

	/// <summary>
	/// The colour a tile matches with, or None for a tile that takes no part in lines.
	/// </summary>
	public static TileElementEnum MatchElement(Tile t)
	{
		if (t == null || t.isBlocked)
		{
			return TileElementEnum.None;
		}
		switch (t.tileType)
		{
			case TileTypeEnum.Normal:
			case TileTypeEnum.SpecialHorizon:
			case TileTypeEnum.SpecialVertical:
			case TileTypeEnum.MatchT:
			case TileTypeEnum.DiscolourTile:
			case TileTypeEnum.TimeBonus:
			case TileTypeEnum.TimeBomb:
				return t.tileElementType;
			default:
				return TileElementEnum.None;
		}
	}

	/// <summary>
	/// A tile at rest (or taking the swipe) that the player may swap: not a web, star, quicksand, obstacle or spawner,
	/// and not caged.
	/// </summary>
	public static bool IsSwappable(Tile t)
	{
		if (t == null || t.isBlocked || !(t.currentTile.TestStationaryState() || t.stateMachine.currentState is TileMoveState))
		{
			return false;
		}
		switch (t.tileType)
		{
			case TileTypeEnum.SpiderWeb:
			case TileTypeEnum.ColorStar:
			case TileTypeEnum.QuickSand:
			case TileTypeEnum.DoubleObstacle:
			case TileTypeEnum.Spawner:
				return false;
		}
		TileContainerBase c = t.GetCurrentContainer();
		return c != null && !c.isCaged;
	}

	/// <summary>
	/// A tile that falls when the cell below it empties.
	/// </summary>
	public static bool IsFalling(Tile t)
	{
		switch (t.tileType)
		{
			case TileTypeEnum.SpiderWeb:
			case TileTypeEnum.ColorStar:
			case TileTypeEnum.QuickSand:
			case TileTypeEnum.DoubleObstacle:
			case TileTypeEnum.Spawner:
				return false;
		}
		return !t.isBlocked && t.currentTile.TestStationaryState();
	}

	public static bool IsFive(Tile t)
	{
		return t.tileType == TileTypeEnum.MatchFive || t.tileType == TileTypeEnum.Super;
	}

	public static bool IsSpecial(Tile t)
	{
		return t.tileType == TileTypeEnum.SpecialHorizon || t.tileType == TileTypeEnum.SpecialVertical || t.tileType == TileTypeEnum.MatchT || IsFive(t);
	}

	/// <summary>
	/// A tile of some colour resting on the board, for a rainbow tile set off with none given.
	/// </summary>
	public static Tile AnyColouredTile()
	{
		foreach (Tile t in TileGameManager.Instance.activeTiles)
		{
			if (MatchElement(t) != TileElementEnum.None && t.currentTile.TestStationaryState())
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// The tiles resting on the board's cells, [row, column]; null where none rests.
	/// </summary>
	public Tile[,] ReadBoard()
	{
		List<ContainerRow> rows = TileGameManager.Instance.containerRowList;
		int width = rows.Count == 0 ? 0 : rows[0].rowContainers.Count;
		Tile[,] board = new Tile[rows.Count, width];
		for (int r = 0; r < rows.Count; r++)
		{
			for (int c = 0; c < width; c++)
			{
				TileContainerBase cell = rows[r].rowContainers[c];
				if (cell.containerType == TileContainerTypeEnum.Normal)
				{
					Tile t = cell.GetCurrentTileBesideSpawner();
					board[r, c] = t != null && t.currentTile.TestStationaryState() ? t : null;
				}
			}
		}
		return board;
	}

	private static TileElementEnum At(Tile[,] board, int r, int c)
	{
		if (r < 0 || c < 0 || r >= board.GetLength(0) || c >= board.GetLength(1))
		{
			return TileElementEnum.None;
		}
		return MatchElement(board[r, c]);
	}

	/// <summary>
	/// Every group of touching lines of three or more: its tiles, its kind, the direction of a
	/// line of four, and which tile becomes the special one (a moved tile when the group has one).
	/// </summary>
	public List<TileMatchResult> FindMatches(Tile[,] board, IList<Tile> moved)
	{
		int rows = board.GetLength(0), cols = board.GetLength(1);
		List<List<Vector2>> runs = new List<List<Vector2>>();
		List<bool> horizontal = new List<bool>();
		for (int pass = 0; pass < 2; pass++)
		{
			int outer = pass == 0 ? rows : cols, inner = pass == 0 ? cols : rows;
			for (int o = 0; o < outer; o++)
			{
				int start = 0;
				for (int i = 1; i <= inner; i++)
				{
					TileElementEnum first = pass == 0 ? At(board, o, start) : At(board, start, o);
					TileElementEnum here = i == inner ? TileElementEnum.None : (pass == 0 ? At(board, o, i) : At(board, i, o));
					if (here == first && first != TileElementEnum.None)
					{
						continue;
					}
					if (first != TileElementEnum.None && i - start >= 3)
					{
						List<Vector2> run = new List<Vector2>();
						for (int k = start; k < i; k++)
						{
							run.Add(pass == 0 ? new Vector2(o, k) : new Vector2(k, o));
						}
						runs.Add(run);
						horizontal.Add(pass == 0);
					}
					start = i;
				}
			}
		}
		// Runs that share a tile make one group.
		int[] group = new int[runs.Count];
		for (int i = 0; i < runs.Count; i++)
		{
			group[i] = i;
		}
		for (int i = 0; i < runs.Count; i++)
		{
			for (int j = i + 1; j < runs.Count; j++)
			{
				foreach (Vector2 cell in runs[i])
				{
					if (runs[j].Contains(cell))
					{
						int from = group[j], to = group[i];
						for (int k = 0; k < runs.Count; k++)
						{
							if (group[k] == from) group[k] = to;
						}
						break;
					}
				}
			}
		}
		List<TileMatchResult> results = new List<TileMatchResult>();
		for (int g = 0; g < runs.Count; g++)
		{
			List<Vector2> cells = new List<Vector2>();
			int longest = 0, longestRun = -1;
			bool hasH = false, hasV = false;
			Vector2 cross = new Vector2(-1, -1);
			for (int i = 0; i < runs.Count; i++)
			{
				if (group[i] != g)
				{
					continue;
				}
				hasH |= horizontal[i];
				hasV |= !horizontal[i];
				if (runs[i].Count > longest)
				{
					longest = runs[i].Count;
					longestRun = i;
				}
				foreach (Vector2 cell in runs[i])
				{
					if (cells.Contains(cell))
					{
						cross = cell;
					}
					else
					{
						cells.Add(cell);
					}
				}
			}
			if (cells.Count == 0)
			{
				continue;
			}
			TileMatchResult result = new TileMatchResult();
			result.matchType = longest >= 5 ? TileMatchType.Five : hasH && hasV ? TileMatchType.TShape : longest == 4 ? TileMatchType.Four : TileMatchType.Three;
			result.direction = horizontal[longestRun] ? TileMatchDirection.Horizontal : TileMatchDirection.Vertical;
			foreach (Vector2 cell in cells)
			{
				result.matchedTiles.Add(board[(int)cell.x, (int)cell.y]);
			}
			result.convertTileIndex = -1;
			if (result.matchType != TileMatchType.Three)
			{
				Vector2 middle = runs[longestRun][1];
				Vector2 choice = result.matchType == TileMatchType.TShape && cross.x >= 0 ? cross : middle;
				int index = cells.IndexOf(choice);
				for (int i = 0; i < cells.Count; i++)
				{
					if (moved != null && moved.Contains((Tile)result.matchedTiles[i]))
					{
						index = i;
						result.manuallyMoved = true;
					}
				}
				if (result.matchedTiles[index].tileType != TileTypeEnum.Normal)
				{
					index = result.matchedTiles.FindIndex(t => t.tileType == TileTypeEnum.Normal);
				}
				result.convertTileIndex = index;
			}
			results.Add(result);
		}
		return results;
	}

	/// <summary>
	/// Destroys the matched tiles with a plain match's score and turns each group's chosen tile
	/// into its special kind. Special tiles in a line go off as they are destroyed.
	/// </summary>
	public void Resolve(List<TileMatchResult> results)
	{
		merging = true;
		currentMatchedTiles.Clear();
		foreach (TileMatchResult result in results)
		{
			foreach (TileBehaviour t in result.matchedTiles)
			{
				currentMatchedTiles.Add((Tile)t);
			}
		}
		foreach (TileMatchResult result in results)
		{
			Tile convert = result.convertTileIndex >= 0 ? (Tile)result.matchedTiles[result.convertTileIndex] : null;
			if (convert != null)
			{
				convert.isBookedForConvert = true;
				convert.matchResult = result;
			}
			foreach (TileBehaviour t in result.matchedTiles)
			{
				if (t != convert)
				{
					TileStateData data = new TileStateData();
					data.sourceTile = t;
					data.score = ConfigContext.Instance.configFiles.scorePoint.matchNormal;
					t.Destruct(data);
				}
			}
			if (convert == null)
			{
				continue;
			}
			if (result.matchType == TileMatchType.Five)
			{
				convert.ConvertToFive();
			}
			else if (result.matchType == TileMatchType.TShape)
			{
				convert.ConvertToT();
			}
			else if (result.direction == TileMatchDirection.Horizontal)
			{
				convert.ConvertToSpecialHorizon();
			}
			else
			{
				convert.ConvertToSpecialVertical();
			}
		}
	}

	/// <summary>
	/// Judges the player's swap of a and b; false when it does nothing and must go back.
	/// </summary>
	public bool MergeSwapped(Tile a, Tile b)
	{
		if (IsSpecial(a) && IsSpecial(b))
		{
			MergeDoubleSpecial(a, b);
			return true;
		}
		if (IsFive(a) || IsFive(b))
		{
			Tile five = IsFive(a) ? a : b;
			Tile other = five == a ? b : a;
			if (MatchElement(other) == TileElementEnum.None)
			{
				return false;
			}
			merging = true;
			currentMatchedTiles.Clear();
			currentMatchedTiles.Add(five);
			TileStateData data = new TileStateData();
			data.sourceTile = other;
			data.switchTile = five;
			five.GoDestroyState(data);
			return true;
		}
		List<TileMatchResult> results = FindMatches(ReadBoard(), new Tile[] { a, b });
		if (results.Count == 0)
		{
			return false;
		}
		Resolve(results);
		return true;
	}

	/// <summary>
	/// Two special tiles swapped together: the pairing is named on both tiles and its combination
	/// runs in their place.
	/// </summary>
	private void MergeDoubleSpecial(Tile a, Tile b)
	{
		DoubleSpecialEnum pairing;
		if (IsFive(a) && IsFive(b)) pairing = DoubleSpecialEnum.TwoFive;
		else if (IsFive(a) || IsFive(b)) pairing = a.tileType == TileTypeEnum.MatchT || b.tileType == TileTypeEnum.MatchT ? DoubleSpecialEnum.TAndFive : DoubleSpecialEnum.SpecialAndFive;
		else if (a.tileType == TileTypeEnum.MatchT && b.tileType == TileTypeEnum.MatchT) pairing = DoubleSpecialEnum.TwoT;
		else if (a.tileType == TileTypeEnum.MatchT || b.tileType == TileTypeEnum.MatchT) pairing = DoubleSpecialEnum.SpecialAndT;
		else pairing = DoubleSpecialEnum.TwoSpecial;
		a.doubleSpecialType = b.doubleSpecialType = pairing;
		merging = true;
		currentMatchedTiles.Clear();
		currentMatchedTiles.Add(a);
		currentMatchedTiles.Add(b);
		// A fresh combination for each swap, at the moved tile's cell (at the stripe or T beside a
		// rainbow tile); a moved T fires its cross on a stripe, a moved stripe widens over a T.
		Tile centre = IsFive(a) && !IsFive(b) ? b : a;
		DoubleSpecialMatchBase match = pairing == DoubleSpecialEnum.TwoSpecial ? new StripeMatch(centre)
			: pairing == DoubleSpecialEnum.SpecialAndT ? (a.tileType == TileTypeEnum.MatchT ? new CombinationCrossMatch(centre) : (DoubleSpecialMatchBase)new StriptnTMatch(centre))
			: pairing == DoubleSpecialEnum.TwoT ? new DoubleTCrossMatch(centre)
			: pairing == DoubleSpecialEnum.TwoFive ? new ClearScreenMatch(centre)
			: (DoubleSpecialMatchBase)new ConvertSameColorToSpecialMatch(centre);
		TileStateData data = new TileStateData();
		data.sourceTile = centre;
		data.switchTile = centre == a ? b : a;
		data.isDoubleSpecial = true;
		match.DoubleSpecialMerge(data);
	}

	/// <summary>
	/// Lines that formed on their own (after a drop): the next cascade wave.
	/// </summary>
	public bool ResolveBoardMatches()
	{
		List<TileMatchResult> results = FindMatches(ReadBoard(), null);
		if (results.Count == 0)
		{
			merging = false;
			return false;
		}
		TileGameManager.Instance.combo++;
		Resolve(results);
		return true;
	}

	/// <summary>
	/// One step of refilling: in each column, from the bottom up to a hole, obstacle, cage or
	/// fixed tile, the tiles fall to the lowest free cells, and where the column reaches its
	/// spawner the spawner fills the rest. When nothing falls, tiles beside an empty cell that
	/// nothing can fall into slide down into it. False when nothing moved.
	/// </summary>
	public bool FillStep()
	{
		List<ContainerRow> rows = TileGameManager.Instance.containerRowList;
		if (rows.Count == 0)
		{
			return false;
		}
		int width = rows[0].rowContainers.Count;
		bool moved = false;
		for (int c = 0; c < width; c++)
		{
			List<TileContainerBase> cells = new List<TileContainerBase>();
			List<Tile> tiles = new List<Tile>();
			for (int r = rows.Count - 1; r >= -1; r--)
			{
				TileContainerBase cell = r < 0 ? null : rows[r].rowContainers[c];
				Tile t = cell == null ? null : cell.GetCurrentTileBesideSpawner();
				bool cap = cell == null || cell.containerType != TileContainerTypeEnum.Normal || cell.isObstacle || cell.isCaged
					|| containersToBeProcessed.Contains(cell) || (t != null && !IsFalling(t));
				if (!cap)
				{
					cells.Add(cell);
					if (t != null)
					{
						tiles.Add(t);
					}
					continue;
				}
				moved |= Compact(cells, tiles, r < 0 ? rows[0].rowContainers[c] : null);
				cells.Clear();
				tiles.Clear();
			}
		}
		return moved || Slide(rows);
	}

	private bool Compact(List<TileContainerBase> cells, List<Tile> tiles, TileContainerBase top)
	{
		bool moved = false;
		for (int i = 0; i < tiles.Count; i++)
		{
			if (tiles[i].GetCurrentContainer() != cells[i])
			{
				TileStateData data = new TileStateData();
				data.targetContainer = cells[i];
				tiles[i].GoDropState(data);
				moved = true;
			}
		}
		if (top == null || tiles.Count == cells.Count)
		{
			return moved;
		}
		if (top.currentSpawner == null)
		{
			top.InitCurrentSpawner();
		}
		if (top.currentSpawner == null)
		{
			return moved;
		}
		for (int i = tiles.Count; i < cells.Count; i++)
		{
			top.currentSpawner.Spawn(cells[i], i - tiles.Count, i == tiles.Count ? TakeDropItem() : ItemTypeEnum.None);
		}
		return true;
	}

	/// <summary>
	/// The first of the level's drop items still due (fewer dropped than its count), counted as
	/// dropped; None once all are out. A refill drops at most one.
	/// </summary>
	private ItemTypeEnum TakeDropItem()
	{
		foreach (ItemCollectModel drop in TileGameManager.Instance.levelInfoData.dropItemList)
		{
			int count;
			_dropped.TryGetValue(drop.itemType, out count);
			if (count < drop.itemCount)
			{
				_dropped[drop.itemType] = count + 1;
				return drop.itemType;
			}
		}
		return ItemTypeEnum.None;
	}

	private bool Slide(List<ContainerRow> rows)
	{
		bool moved = false;
		List<Tile> sliding = new List<Tile>();
		for (int r = rows.Count - 1; r >= 1; r--)
		{
			for (int c = 0; c < rows[r].rowContainers.Count; c++)
			{
				TileContainerBase empty = rows[r].rowContainers[c];
				if (empty.containerType != TileContainerTypeEnum.Normal || empty.isObstacle || empty.isCaged
					|| containersToBeProcessed.Contains(empty) || empty.GetCurrentTileBesideSpawner() != null)
				{
					continue;
				}
				for (int side = -1; side <= 1; side += 2)
				{
					if (c + side < 0 || c + side >= rows[r].rowContainers.Count)
					{
						continue;
					}
					TileContainerBase from = rows[r - 1].rowContainers[c + side];
					Tile t = from.GetCurrentTileBesideSpawner();
					if (t != null && !from.isCaged && IsFalling(t) && !sliding.Contains(t))
					{
						TileStateData data = new TileStateData();
						data.targetContainer = empty;
						t.GoSlideState(data);
						sliding.Add(t);
						moved = true;
						break;
					}
				}
			}
		}
		return moved;
	}

	/// <summary>
	/// Two neighbouring tiles whose swap does something, or null when the board has no move.
	/// </summary>
	public Tile[] FindPotentialMove()
	{
		Tile[,] board = ReadBoard();
		int rows = board.GetLength(0), cols = board.GetLength(1);
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < cols; c++)
			{
				for (int d = 0; d < 2; d++)
				{
					int r2 = r + d, c2 = c + 1 - d;
					if (r2 >= rows || c2 >= cols || !IsSwappable(board[r, c]) || !IsSwappable(board[r2, c2]))
					{
						continue;
					}
					Tile a = board[r, c], b = board[r2, c2];
					if ((IsSpecial(a) && IsSpecial(b)) || (IsFive(a) && MatchElement(b) != TileElementEnum.None) || (IsFive(b) && MatchElement(a) != TileElementEnum.None))
					{
						return new Tile[] { a, b };
					}
					board[r, c] = b;
					board[r2, c2] = a;
					bool line = MakesLine(board, r, c) || MakesLine(board, r2, c2);
					board[r, c] = a;
					board[r2, c2] = b;
					if (line)
					{
						return new Tile[] { a, b };
					}
				}
			}
		}
		return null;
	}

	private static bool MakesLine(Tile[,] board, int r, int c)
	{
		TileElementEnum e = At(board, r, c);
		if (e == TileElementEnum.None)
		{
			return false;
		}
		int h = 1, v = 1;
		for (int k = c - 1; At(board, r, k) == e; k--) h++;
		for (int k = c + 1; At(board, r, k) == e; k++) h++;
		for (int k = r - 1; At(board, k, c) == e; k--) v++;
		for (int k = r + 1; At(board, k, c) == e; k++) v++;
		return h >= 3 || v >= 3;
	}

	/// <summary>
	/// Deals the colours of the plain tiles again until no line is ready and a move exists (new
	/// colours when the old ones cannot make that).
	/// </summary>
	public void Reshuffle()
	{
		Tile[,] board = ReadBoard();
		List<Tile> plain = new List<Tile>();
		foreach (Tile t in board)
		{
			if (t != null && t.tileType == TileTypeEnum.Normal)
			{
				plain.Add(t);
			}
		}
		List<TileElementEnum> colours = plain.ConvertAll(t => t.tileElementType);
		for (int attempt = 0; attempt < 200; attempt++)
		{
			for (int i = colours.Count - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				TileElementEnum swap = colours[i];
				colours[i] = colours[j];
				colours[j] = swap;
			}
			if (attempt >= 100)
			{
				for (int i = 0; i < colours.Count; i++)
				{
					colours[i] = ConditionConfig.Instance.RandomElement();
				}
			}
			for (int i = 0; i < plain.Count; i++)
			{
				plain[i].tileElementType = colours[i];
				plain[i].SetNormalTileItemType(colours[i]);
			}
			if (FindMatches(board, null).Count == 0 && FindPotentialMove() != null)
			{
				return;
			}
		}
	}
}
