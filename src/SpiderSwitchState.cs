/// <summary>
/// Switches places as a plain tile does.
/// </summary>
public class SpiderSwitchState : TileSwitchState
{
	public SpiderSwitchState(TileBase owner) : base(owner)
	{
	}
}
