/*
 * Reads the swipe from the entry data and casts a ray from just past the tile's edge toward the
 * next cell. When both tiles can be swapped, the game manager exchanges them. A missing gesture,
 * an unknown swipe, a missed ray or a cell that is not Normal returns the tile to stationary.
 */
using UnityEngine;

/// <summary>
/// The player swiped the tile: the cell next to it in the swipe's direction is found by a ray,
/// and when both tiles may move they switch places; otherwise the tile stays.
/// </summary>
public class TileMoveState : TileBaseState
{
	public TileMoveState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object data)
	{
		TileStateData d = data as TileStateData;
		Tile other = d == null || d.gesture == null ? null : FindNeighbour(d.gesture.swipe);
		if (other != null && TileMerge.IsSwappable(tile) && TileMerge.IsSwappable(other))
		{
			TileGameManager.Instance.SwapTiles(tile, other);
		}
		else
		{
			tile.GoStationaryState();
		}
	}

	private Tile FindNeighbour(EasyTouch.SwipeType swipe)
	{
		Vector2 size = tile.GetTileSize();
		Vector3 position = tile.GetPosition();
		int mask = LayerMaskUtil.GetRaycastLayer(LayerMaskEnum.TileContainer);
		RaycastHit2D hit;
		switch (swipe)
		{
			case EasyTouch.SwipeType.Up:
				// moveDirection is set before casting, so it keeps the swipe even when nothing is
				// hit.
				tile.moveDirection = MoveDirectionEnum.Up;
				// The ray starts 0.2 past the tile's half-height and reaches one tile height; with
				// size.y 1 it starts 0.7 above the centre.
				hit = tile.rayCaster.CastRayUp(position + new Vector3(0f, size.y * 0.5f + 0.2f, 0f), size.y, mask);
				break;
			case EasyTouch.SwipeType.Down:
				tile.moveDirection = MoveDirectionEnum.Down;
				hit = tile.rayCaster.CastRayDown(position - new Vector3(0f, size.y * 0.5f + 0.2f, 0f), size.y, mask);
				break;
			case EasyTouch.SwipeType.Left:
				tile.moveDirection = MoveDirectionEnum.Left;
				hit = tile.rayCaster.CastRayLeft(position - new Vector3(size.x * 0.5f + 0.2f, 0f, 0f), size.x, mask);
				break;
			case EasyTouch.SwipeType.Right:
				tile.moveDirection = MoveDirectionEnum.Right;
				hit = tile.rayCaster.CastRayRight(position + new Vector3(size.x * 0.5f + 0.2f, 0f, 0f), size.x, mask);
				break;
			default:
				return null;
		}
		TileContainerBase container = hit.collider == null ? null : hit.collider.GetComponent<TileContainerBase>();
		// Only a Normal container gives a neighbour.
		return container == null || container.containerType != TileContainerTypeEnum.Normal ? null : container.GetCurrentTileBesideSpawner();
	}
}
