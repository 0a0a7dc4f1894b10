/// <summary>
/// Rests on its cell as a plain tile does.
/// </summary>
public class TileSpawnerStationaryState : TileStationaryState
{
	public TileSpawnerStationaryState(TileBase owner) : base(owner)
	{
	}
}
