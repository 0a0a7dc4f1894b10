/// <summary>
/// The witch is hit by the princess's frying-pan magic, played by WitchBeHitBehavior.
/// </summary>
public class WitchHitByMagic2State : WitchBaseState
{
	public WitchHitByMagic2State()
	{
		stateName = WitchStateEnum.HitByMagic2;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchBeHitBehavior(this);
		witchBehavior.Behavior();
	}
}
