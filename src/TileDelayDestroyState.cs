using UnityEngine;

/// <summary>
/// The tile waits destroyPause, then is destroyed with the data it was given.
/// </summary>
public class TileDelayDestroyState : TileBaseState
{
	private object _data;
	private float _time;

	public TileDelayDestroyState(TileBase owner) : base(owner)
	{
	}

	public override void OnEnter(object data)
	{
		_data = data;
		_time = 0f;
	}

	public override void OnUpdate()
	{
		_time += Time.deltaTime;
		if (_time >= config.destroyPause)
		{
			tile.stateMachine.ChangeState(tileBase.destroyState, _data);
		}
	}
}
