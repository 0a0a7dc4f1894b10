/// <summary>
/// A tile's current state: ChangeState leaves the old state and enters the new one with its data;
/// the tile ticks it once a frame.
/// </summary>
public class TileStateMachine
{
	public TileBaseState currentState { get; private set; }
	public TileBaseState previousState { get; private set; }

	public void ChangeState(TileBaseState next, object data)
	{
		if (currentState != null)
		{
			currentState.OnExit();
		}
		previousState = currentState;
		currentState = next;
		next.OnEnter(data);
	}

	public void Update()
	{
		if (currentState != null)
		{
			currentState.OnUpdate();
		}
	}
}
