/// <summary>
/// A double obstacle: a blocker tile that stays on its cell and takes two hits to destroy.
/// </summary>
public class TileBlockerDoubleObstacle : TileNormal
{
	private int _hits;

	public TileBlockerDoubleObstacle(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		tileStationaryState = tileBlockerStationaryState = new TileBlockerStationaryState(this);
	}

	public override void GoDropState(object data)
	{
	}

	public override void GoSlideState(object data)
	{
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		SetTileElementType(TileTypeEnum.DoubleObstacle.ToString());
	}

	public override void Update()
	{
		base.Update();
		_hits = 0;
	}

	/// <summary>
	/// The first hit cracks it; the second destroys it.
	/// </summary>
	public override void GoDestroyState(object data)
	{
		if (TestDestroyState())
		{
			return;
		}
		if (++_hits < 2)
		{
			EffectLibrary.GetInstance().CrackStone(_tile.GetPosition());
			return;
		}
		base.GoDestroyState(data);
	}
}
