/// <summary>
/// Switches places as a plain tile does.
/// </summary>
public class TileFiveSwitchState : TileSwitchState
{
	public TileFiveSwitchState(TileBase owner) : base(owner)
	{
	}
}
