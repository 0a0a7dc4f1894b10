/// <summary>
/// Rests on its cell as a plain tile does.
/// </summary>
public class QuickSandStationaryState : TileStationaryState
{
	public QuickSandStationaryState(TileBase owner) : base(owner)
	{
	}
}
