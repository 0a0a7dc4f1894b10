using UnityEngine;

/// <summary>
/// Plays a princess state's clip once and then moves her state machine on. Outside battle levels
/// the calm states face front. A hit reports the witch's magic damage to the HUD as it lands. As on
/// the witch's side, it polls each frame until the Animator reports the clip, then until the clip
/// has played through; a state that has been replaced stops polling.
/// </summary>
public class PrincessStateBehavior : PrincessBehavior
{
	public PrincessStateBehavior(PrincessBaseState _princessBaseState)
		: base(_princessBaseState)
	{
	}

	public override void Behavior()
	{
		princessBaseState.finished = false;
		bool battle = TileGameManager.Instance.levelInfoData.levelType == LevelEnum.Battle;
		float damage = 0f;

		switch(stateName)
		{
			case StateEnum.PerfState:
				hash = battle ? _action.perfHash : _action.perfFrontHash;
				break;
			case StateEnum.TouchedState:
				hash = battle ? _action.touchedHash : _action.touchedFrontHash;
				break;
			case StateEnum.BoredState:
				hash = battle ? _action.boredHash : _action.boredFrontHash;
				break;
			case StateEnum.Surprise:
				hash = battle ? _action.surpriseHash : _action.surpriseFrontHash;
				break;
			case StateEnum.VictoryState:
				hash = battle ? _action.victoryHash : _action.victoryFrontHash;
				break;
			case StateEnum.LoseState:
				hash = battle ? _action.loseHash : _action.loseFrontHash;
				break;
			case StateEnum.Attack1:
				hash = _action.attack1Hash;
				break;
			case StateEnum.Attack2:
				hash = _action.attack2Hash;
				break;
			case StateEnum.Magic1:
				hash = _action.magic1Hash;
				break;
			case StateEnum.Magic2:
				hash = _action.magic2Hash;
				break;
			case StateEnum.Hit1:
				hash = _action.hit1Hash;
				damage = ConfigContext.Instance.configFiles.Damage.Witch_Magic1Damage;
				break;
			case StateEnum.Hit2:
				hash = _action.hit2Hash;
				damage = ConfigContext.Instance.configFiles.Damage.Witch_Magic2Damage;
				break;
			default:
				ownerStateMachine.GoToNextStateInSequecne();
				return;
		}

		if(_animator.GetCurrentAnimatorStateInfo(0).nameHash == hash)
		{
			_action.Play(hash);
		}
		else
		{
			_action.CrossFade(hash);
		}
		if(damage > 0f)
		{
			NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPrinBloodDecreaseDir, damage);
		}
		ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
		{
			CompareCurrentAnimator();
		});
	}

	void CompareCurrentAnimator()
	{
		if(ownerStateMachine.currentState != princessBaseState)
			return;

		if(_animator.GetCurrentAnimatorStateInfo(0).nameHash != hash)
		{
			ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
			{
				CompareCurrentAnimator();
			});
		}
		else
		{
			AnimationNormalizedTime();
		}
	}

	void AnimationNormalizedTime()
	{
		if(ownerStateMachine.currentState != princessBaseState)
			return;

		if(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
		{
			ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
			{
				AnimationNormalizedTime();
			});
		}
		else
		{
			princessBaseState.finished = true;
			ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
			{
				if(ownerStateMachine.currentState == princessBaseState)
					ownerStateMachine.GoToNextStateInSequecne();
			});
		}
	}
}
