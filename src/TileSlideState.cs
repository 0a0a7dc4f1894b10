using UnityEngine;

/// <summary>
/// The tile slides down a diagonal into data.targetContainer, an empty cell that nothing can fall
/// into from above, after tileSlideDelay.
/// </summary>
public class TileSlideState : TileBaseState
{
	private TileContainerBase _target;
	private Vector3 _from;
	private float _time;

	public TileSlideState(TileBase owner) : base(owner)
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
		tile.isBookedForSlide = true;
		if (tile.currentContainer != null)
		{
			tile.currentContainer.containerState = TileContainerStateEnum.Unfilled;
		}
		_target.registeredTile = tile;
		_from = tile.transform.position;
		_time = -config.tileSlideDelay;
	}

	public override void OnUpdate()
	{
		_time += Time.deltaTime;
		float t = Mathf.Clamp01(_time / config.tileSwapSpeed);
		Vector3 target = Vector3Helper.ModifyZ(_target.GetPosition(), _from.z);
		tile.transform.position = Vector3.Lerp(_from, target, t);
		if (t >= 1f)
		{
			tile.GoStationaryState();
		}
	}
}
