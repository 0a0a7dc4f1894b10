/// <summary>
/// The princess attacks the witch (first attack): PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessAttack1State : PrincessBaseState
{
	public PrincessAttack1State()
	{
		stateName = StateEnum.Attack1;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
