/// <summary>
/// The witch is hit by the princess's second attack, played by WitchBeHitBehavior.
/// </summary>
public class WitchHitByAttack2State : WitchBaseState
{
	public WitchHitByAttack2State()
	{
		stateName = WitchStateEnum.HitByAttack2;
	}

	public override void OnEnter(object data)
	{
		witchBehavior = new WitchBeHitBehavior(this);
		witchBehavior.Behavior();
	}
}
