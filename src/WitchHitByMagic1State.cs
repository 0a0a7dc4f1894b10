/// <summary>
/// The witch is hit by the princess's cake magic, played by WitchBeHitBehavior.
/// </summary>
public class WitchHitByMagic1State : WitchBaseState
{
	public WitchHitByMagic1State()
	{
		stateName = WitchStateEnum.HitByMagic1;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchBeHitBehavior(this);
		witchBehavior.Behavior();
	}
}
