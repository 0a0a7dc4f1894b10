/// <summary>
/// The princess's idle: the idle loop (facing front outside battle levels), until a new sequence
/// replaces it.
/// </summary>
public class PrincessEmptyState : PrincessBaseState
{
	public PrincessEmptyState()
	{
		stateName = StateEnum.EmptyState;
	}

	public override void OnEnter(object data)
	{
		int hash = TileGameManager.Instance.levelInfoData.levelType == LevelEnum.Battle ? _action.idleHash : _action.idleFrontHash;
		if(_animator.GetCurrentAnimatorStateInfo(0).nameHash != hash)
		{
			_action.CrossFade(hash);
		}
	}
}
