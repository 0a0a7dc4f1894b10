/// <summary>
/// The witch is hit by the princess's first attack, played by WitchBeHitBehavior.
/// </summary>
public class WitchHitByAttack1State : WitchBaseState
{
	public WitchHitByAttack1State()
	{
		stateName = WitchStateEnum.HitByAttack1;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchBeHitBehavior(this);
		witchBehavior.Behavior();
	}
}
