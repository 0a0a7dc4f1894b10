/// <summary>
/// A tile's current state: ChangeState leaves the old state and enters the new one with its data;
/// the tile ticks it once a frame.
/// </summary>
public class TileStateMachine
{
	/// <summary>
	/// State changes of all tiles so far; while it stays the same the board has not moved.
	/// </summary>
	public static int changes;

	public TileBaseState currentState { get; private set; }
	public TileBaseState previousState { get; private set; }

	public void ChangeState(TileBaseState next, object data)
	{
		if (currentState != null)
		{
			currentState.OnExit();
		}
		changes++;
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
