/// <summary>
/// The princess attacks the witch (second attack): PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessAttack2State : PrincessBaseState
{
	public PrincessAttack2State()
	{
		stateName = StateEnum.Attack2;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
