/// <summary>
/// The witch's idle: the idle loop, until a new sequence replaces it.
/// </summary>
public class WitchEmptyState : WitchBaseState
{
	public WitchEmptyState()
	{
		stateName = WitchStateEnum.EmptyState;
	}

	public override void OnEnter(object data)
	{
		if(_animator.GetCurrentAnimatorStateInfo(0).nameHash != _action.idleHash)
		{
			_action.IdleCrossFade();
		}
	}
}
