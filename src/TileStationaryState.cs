/// <summary>
/// The tile rests on its cell: the cell is filled and the tile is on the spot.
/// </summary>
public class TileStationaryState : TileBaseState
{
	public TileStationaryState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object data)
	{
		tile.onSpot = true;
		tile.isBookedForSlide = false;
		tile.currentContainer = tile.GetCurrentContainer();
		if (tile.currentContainer != null && tile.tileType != TileTypeEnum.Spawner)
		{
			tile.currentContainer.containerState = TileContainerStateEnum.Filled;
			if (tile.currentContainer.registeredTile == tile)
			{
				tile.currentContainer.registeredTile = null;
			}
		}
	}
}
