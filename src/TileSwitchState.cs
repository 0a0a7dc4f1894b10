using UnityEngine;

/// <summary>
/// The tile moves to data.targetPosition, its partner's place, in tileSwapSpeed seconds, then
/// tells the board it is there.
/// </summary>
public class TileSwitchState : TileBaseState
{
	private Vector3 _from;
	private Vector3 _to;
	private float _time;

	public TileSwitchState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object data)
	{
		TileStateData d = (TileStateData)data;
		tile.onSpot = false;
		_from = tile.transform.position;
		_to = Vector3Helper.ModifyZ(d.targetPosition, _from.z);
		_time = 0f;
	}

	public override void OnUpdate()
	{
		_time += Time.deltaTime;
		float t = Mathf.Clamp01(_time / config.tileSwapSpeed);
		tile.transform.position = Vector3.Lerp(_from, _to, t);
		if (t >= 1f)
		{
			tile.GoStationaryState();
			TileGameManager.Instance.OnTileSwitched(tile);
		}
	}
}
