/// <summary>
/// Switches places as a plain tile does.
/// </summary>
public class TileItemSwitchState : TileSwitchState
{
	public TileItemSwitchState(TileBase owner) : base(owner)
	{
	}
}
