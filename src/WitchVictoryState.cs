/// <summary>
/// The witch has won, played by WitchNormalBehavior.
/// </summary>
public class WitchVictoryState : WitchBaseState
{
	public WitchVictoryState()
	{
		stateName = WitchStateEnum.VictoryState;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchNormalBehavior(this);
		witchBehavior.Behavior();
	}
}
