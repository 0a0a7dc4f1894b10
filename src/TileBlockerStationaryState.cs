/// <summary>
/// Rests on its cell as a plain tile does.
/// </summary>
public class TileBlockerStationaryState : TileStationaryState
{
	public TileBlockerStationaryState(TileBase owner) : base(owner)
	{
	}
}
