/// <summary>
/// Rests on its cell as a plain tile does.
/// </summary>
public class TileItemStationaryState : TileStationaryState
{
	public TileItemStationaryState(TileBase owner) : base(owner)
	{
	}
}
