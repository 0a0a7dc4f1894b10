/// <summary>
/// Rests on its cell as a plain tile does.
/// </summary>
public class SpiderStationaryState : TileStationaryState
{
	public SpiderStationaryState(TileBase owner) : base(owner)
	{
	}
}
