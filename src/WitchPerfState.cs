/// <summary>
/// The witch shows off, played by WitchNormalBehavior.
/// </summary>
public class WitchPerfState : WitchBaseState
{
	public WitchPerfState()
	{
		stateName = WitchStateEnum.PerfState;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchNormalBehavior(this);
		witchBehavior.Behavior();
	}
}
