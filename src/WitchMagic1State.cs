/// <summary>
/// The witch casts her first magic at the princess, played by WitchFightBehavior.
/// </summary>
public class WitchMagic1State : WitchBaseState
{
	public WitchMagic1State()
	{
		stateName = WitchStateEnum.Magic1State;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchFightBehavior(this);
		witchBehavior.Behavior();
	}
}
