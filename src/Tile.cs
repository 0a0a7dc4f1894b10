using UnityEngine;

/// <summary>
/// A tile on the board (the pooled "Tiles/Tile" prefab, or a time bomb's, time bonus's or
/// discolour tile's own: a 2D box on the Tile layer, a child RayCaster and a child sprite; the
/// time bomb's also its fuse text). It builds its kinds and its state machine, ticks the state once
/// a frame, and turns into a special tile when a match converts it.
/// </summary>
public class Tile : TileBehaviour
{
	public tk2dSprite tileSprite { get; private set; }

	void Awake()
	{
		InitAwake();
		_cLayerMask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
		_tLayerMask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.Tile);
		tileSprite = GetComponentInChildren<tk2dSprite>();
		Bounds bounds = tileSprite.GetCurrentSpriteDef().GetUntrimmedBounds();
		_tileSize = new Vector2(bounds.size.x * tileSprite.scale.x, bounds.size.y * tileSprite.scale.y);
		stateMachine = new TileStateMachine();
		_tileNormal = new TileNormal(this);
		_tileSpawner = new TileSpawner(this);
		_tileSpider = new TileSpider(this);
		_tileVerticalSpecial = new TileVerticalSpecial(this);
		_tileHorizontalSpecial = new TileHorizontalSpecial(this);
		_tileFiveSpecial = new TileFiveSpecial(this);
		_tileBlockerColorStar = new TileBlockerColorStar(this);
		_tileBlockerQuickSand = new TileBlockerQuickSand(this);
		_tileT = new TileT(this);
		_tileItem = new TileItem(this);
		_tileDoubleObstacle = new TileBlockerDoubleObstacle(this);
		_tileDiscolourTile = new TileDiscolourTile(this);
		_tileTimeBonus = new TileTimeBonus(this);
		_tileTimeBomb = new TileTimeBomb(this);
		SetTile(_tileType, _tileElementType, true);
	}

	/// <summary>
	/// A tile taken again from the pool starts with none of its last use's marks.
	/// </summary>
	void OnEnable()
	{
		newlySpawned = newlyConverted = destroying = destroiedByFive = speciallyDestroied = false;
		convertedByItem = convertedByFive = isBlocked = isBookedForConvert = isBookedForSlide = markedToDrop = false;
		extraScore = durability = 0;
		doubleSpecialType = DoubleSpecialEnum.None;
		currentContainer = null;
		if (matchResult != null)
		{
			matchResult = new TileMatchResult();
			matchResult.matchType = TileMatchType.NoMatch;
		}
	}

	void LateUpdate()
	{
		stateMachine.Update();
	}

	public void ConvertToSpecialHorizon()
	{
		Convert(TileTypeEnum.SpecialHorizon);
		effect.PlayHorizontalEffect(GetPosition());
	}

	public void ConvertToSpecialVertical()
	{
		Convert(TileTypeEnum.SpecialVertical);
		effect.PlayVerticalEffect(GetPosition());
	}

	public void ConvertToT()
	{
		Convert(TileTypeEnum.MatchT);
		effect.PlaySpecialT(GetPosition());
	}

	public void ConvertToFive()
	{
		Convert(TileTypeEnum.MatchFive);
		effect.PlayFiveRotate(GetPosition(), 0);
	}

	/// <summary>
	/// The tile keeps its cell and colour (the rainbow tile drops it) and cannot be hit again in
	/// the wave that made it.
	/// </summary>
	private void Convert(TileTypeEnum type)
	{
		newlyConverted = true;
		isBookedForConvert = false;
		tileType = type;
		currentTile.ResetWhenConvert();
	}
}
