/// <summary>
/// The princess casts the cake magic: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessMagic1State : PrincessBaseState
{
	public PrincessMagic1State()
	{
		stateName = StateEnum.Magic1;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
