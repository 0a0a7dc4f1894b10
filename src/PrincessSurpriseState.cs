/// <summary>
/// The princess is surprised by a combo: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessSurpriseState : PrincessBaseState
{
	public PrincessSurpriseState()
	{
		stateName = StateEnum.Surprise;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
