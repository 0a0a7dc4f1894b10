/// <summary>
/// The princess shows off: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessPerfState : PrincessBaseState
{
	public PrincessPerfState()
	{
		stateName = StateEnum.PerfState;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
