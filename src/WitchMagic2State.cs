/// <summary>
/// The witch casts her second magic at the princess, played by WitchFightBehavior.
/// </summary>
public class WitchMagic2State : WitchBaseState
{
	public WitchMagic2State()
	{
		stateName = WitchStateEnum.Magic2State;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchFightBehavior(this);
		witchBehavior.Behavior();
	}
}
