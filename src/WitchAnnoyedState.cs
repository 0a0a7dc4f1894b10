/// <summary>
/// The witch is annoyed by a combo, played by WitchNormalBehavior.
/// </summary>
public class WitchAnnoyedState : WitchBaseState
{
	public WitchAnnoyedState()
	{
		stateName = WitchStateEnum.AnnoyedState;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchNormalBehavior(this);
		witchBehavior.Behavior();
	}
}
