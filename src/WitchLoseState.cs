/// <summary>
/// The witch has lost: she plays her losing clip and stays in it. None of the witch behaviours
/// plays it, so the state does.
/// </summary>
public class WitchLoseState : WitchBaseState
{
	public WitchLoseState()
	{
		stateName = WitchStateEnum.LoseState;
	}

	public override void OnEnter(object data)
	{
		if(_animator.GetCurrentAnimatorStateInfo(0).nameHash == _action.loseHash)
		{
			_action.Lose();
		}
		else
		{
			_action.LoseCrossFade();
		}
	}
}
