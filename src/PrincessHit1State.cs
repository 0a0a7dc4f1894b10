/// <summary>
/// The princess is hit by the witch's first magic: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessHit1State : PrincessBaseState
{
	public PrincessHit1State()
	{
		stateName = StateEnum.Hit1;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
