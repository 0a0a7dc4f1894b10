using UnityEngine;

/// <summary>
/// The tile falls to data.targetContainer, gathering speed by tileDropGravity up to
/// tileDropMaxSpeed, and rests there. The cell it leaves is empty and the target is reserved for
/// it while it falls. A new tile can be hit once it has landed.
/// </summary>
public class TileDropState : TileBaseState
{
	private TileContainerBase _target;
	private float _speed;

	public TileDropState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object data)
	{
		TileStateData d = data as TileStateData;
		_target = d == null ? null : d.targetContainer;
		if (_target == null)
		{
			tile.GoStationaryState();
			return;
		}
		tile.onSpot = false;
		if (tile.currentContainer != null && tile.currentContainer != _target && tile.currentContainer.registeredTile == null)
		{
			tile.currentContainer.containerState = TileContainerStateEnum.Unfilled;
		}
		_target.registeredTile = tile;
		_speed = config.tileDropInitSpeed;
	}

	public override void OnUpdate()
	{
		_speed = Mathf.Min(_speed + config.tileDropGravity * Time.deltaTime, config.tileDropMaxSpeed);
		Vector3 position = tile.transform.position;
		Vector3 target = _target.GetPosition();
		position.x = target.x;
		position.y -= _speed * Time.deltaTime;
		if (position.y <= target.y)
		{
			tile.transform.position = Vector3Helper.ModifyZ(target, position.z);
			tile.newlySpawned = false;
			tile.GoStationaryState();
			return;
		}
		tile.transform.position = position;
	}
}
