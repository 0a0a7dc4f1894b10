/// <summary>
/// The princess casts the frying-pan magic: PrincessStateBehavior plays the clip once, then the sequence goes on.
/// </summary>
public class PrincessMagic2State : PrincessBaseState
{
	public PrincessMagic2State()
	{
		stateName = StateEnum.Magic2;
	}

	public override void OnEnter(object data)
	{
		princessBehavior = new PrincessStateBehavior(this);
		princessBehavior.Behavior();
	}
}
