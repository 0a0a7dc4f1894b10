/// <summary>
/// The princess has lost: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessLoseState : PrincessBaseState
{
	public PrincessLoseState()
	{
		stateName = StateEnum.LoseState;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
