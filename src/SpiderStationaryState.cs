/// <summary>
/// Rests on its cell as a plain tile does, and caps the column below it: its cell is spidered.
/// </summary>
public class SpiderStationaryState : TileStationaryState
{
	public SpiderStationaryState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object data)
	{
		base.OnEnter(data);
		if (tile.currentContainer != null)
		{
			tile.currentContainer.isSpidered = true;
		}
	}
}
