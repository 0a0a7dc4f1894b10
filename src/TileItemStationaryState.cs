/// <summary>
/// Rests on its cell as a plain tile does. Once it rests on the bottom cell of its column (no
/// cell below it takes tiles), it is in the item receiver and is collected.
/// </summary>
public class TileItemStationaryState : TileStationaryState
{
	public TileItemStationaryState(TileBase owner) : base(owner)
	{
	}

	public override void OnUpdate()
	{
		TileContainerBase container = tile.GetCurrentContainer();
		if (container == null || container.containerType != TileContainerTypeEnum.Normal)
		{
			return;
		}
		foreach (TileContainerBase below in container.downwardContainers)
		{
			if (below.containerType == TileContainerTypeEnum.Normal)
			{
				return;
			}
		}
		tile.inItemReciever = true;
		tile.GoDestroyState();
	}
}
