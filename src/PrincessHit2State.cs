/// <summary>
/// The princess is hit by the witch's second magic: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessHit2State : PrincessBaseState
{
	public PrincessHit2State()
	{
		stateName = StateEnum.Hit2;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
