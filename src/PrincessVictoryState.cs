/// <summary>
/// The princess has won: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessVictoryState : PrincessBaseState
{
	public PrincessVictoryState()
	{
		stateName = StateEnum.VictoryState;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
