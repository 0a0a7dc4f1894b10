/// <summary>
/// The witch shakes her head, played by WitchNormalBehavior.
/// </summary>
public class WitchNoWayState : WitchBaseState
{
	public WitchNoWayState()
	{
		stateName = WitchStateEnum.NoWayState;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchNormalBehavior(this);
		witchBehavior.Behavior();
	}
}
