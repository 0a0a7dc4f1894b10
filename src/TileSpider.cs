/// <summary>
/// A spider web: it stays on its cell, caps the column below it and stops a stripe's sweep.
/// </summary>
public class TileSpider : TileNormal
{
	public TileSpider(Tile tile) : base(tile)
	{
	}

	protected override void InitStates()
	{
		base.InitStates();
		tileStationaryState = spiderStationaryState = new SpiderStationaryState(this);
		moveState = spiderMoveState = new SpiderMoveState(this);
		switchState = spiderSwitchState = new SpiderSwitchState(this);
		destroyState = spiderDestroyState = new SpiderDestroyState(this);
	}

	public override void GoDropState(object data)
	{
	}

	public override void GoSlideState(object data)
	{
	}

	protected override void SetTileElementType(TileElementEnum elementType)
	{
		SetTileElementType(TileTypeEnum.SpiderWeb.ToString());
	}
}
