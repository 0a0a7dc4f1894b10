/// <summary>
/// The princess reacts to a tap: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessTouchedState : PrincessBaseState
{
	public PrincessTouchedState()
	{
		stateName = StateEnum.TouchedState;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
