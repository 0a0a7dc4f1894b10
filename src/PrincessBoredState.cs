/// <summary>
/// The princess plays bored: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessBoredState : PrincessBaseState
{
	public PrincessBoredState()
	{
		stateName = StateEnum.BoredState;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
