/*
 * Runs a witch state's animation, sound, effect and damage report, then moves the owner state
 * machine to the next state once the clip has played. Each subclass picks a hash from stateName
 * and uses Play when the Animator is already on that state and CrossFade otherwise. It then polls
 * frame by frame through ScheduledTaskManager: first until the Animator reports the target hash,
 * then until normalizedTime passes 1. Every polling step stops once the owner's currentState is no
 * longer this state, so the chains of a replaced state end on their own and never advance the
 * sequence.
 */
using UnityEngine;

public abstract class WitchBehavior
{
    /// <summary>
    /// The target state hash, chosen in Behavior and read by the polling methods.
    /// </summary>
    public int hash;

    public WitchStateEnum stateName;

    public Princess princess;

    public Witch witch;

    public Animator _animator;

    public WitchAction _action;

    public WitchStateMachine ownerStateMachine;
    
    public WitchBaseState witchBaseState;

    abstract public void Behavior();

    public WitchBehavior(WitchBaseState _witchBaseState)
    {
        // References are copied once, so later changes to the state's fields are not seen here.
        witchBaseState = _witchBaseState;
        princess = witchBaseState.pet;
        witch = witchBaseState.evilness;
        _animator = witchBaseState._animator;
        _action = witchBaseState._action;
        ownerStateMachine = witchBaseState.ownerStateMachine;
        stateName = witchBaseState.stateName;
    }
}
public class WitchBeHitBehavior : WitchBehavior
{
    public WitchBeHitBehavior(WitchBaseState _witchBaseState)
        : base(_witchBaseState)
    {

    }
    override public void Behavior()
    {
        // Set again only when the hit animation completes while this state is current.
        witchBaseState.finished = false;

        // The whole hit, including damage, waits for the state's time. Nothing runs after game
        // over or without an Animator.
        ScheduledTaskManager.main.WaitFor(witchBaseState.time).Then(() =>
        {
            if (_animator == null) return;
            if (ConditionManager.Instance.isGameOver) return;

            float value = 0;
            string witchSfxName = string.Empty;
            System.Action<Vector3> playParticle = null;

            switch (stateName)
            {
                // Each hit type takes its damage from config and sets a hit animation, a sound
                // group and a particle effect. Attacks use the lightning effect with WitchHit1,
                // Magic1 uses fire and Magic2 frozen, both with WitchHit2.
                case WitchStateEnum.HitByAttack1:
                    value = ConfigContext.Instance.configFiles.Damage.Princess_Attack1Damage;
                    hash = _action.hitByAttack1Hash;
                    witchSfxName = "WitchHit1";
                    playParticle = EffectLibrary.GetInstance().BeLightingedEffect;
                    break;
                case WitchStateEnum.HitByAttack2:
                    value = ConfigContext.Instance.configFiles.Damage.Princess_Attack2Damage;
                    hash = _action.hitByAttack2Hash;
                    witchSfxName = "WitchHit1";
                    playParticle = EffectLibrary.GetInstance().BeLightingedEffect;
                    break;
                case WitchStateEnum.HitByMagic1:
                    value = ConfigContext.Instance.configFiles.Damage.Princess_Magic1Damage;
                    hash = _action.hitByMagic1Hash;
                    playParticle = EffectLibrary.GetInstance().Fire;
                    witchSfxName = "WitchHit2";
                    break;
                case WitchStateEnum.HitByMagic2:
                    value = ConfigContext.Instance.configFiles.Damage.Princess_Magic2Damage;
                    hash = _action.hitByMagic2Hash;
                    playParticle = EffectLibrary.GetInstance().Frozen;
                    witchSfxName = "WitchHit2";
                    break;
                default:
                    // A state name with no hit data moves straight to the next state.
                    ownerStateMachine.GoToNextStateInSequecne();
                    return;
            }

            // If another state took over during the wait, the damage is still reported but no
            // animation, sound, effect or shake plays, and this state does not advance the
            // sequence.
            if (ownerStateMachine.currentState != witchBaseState)
            {
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnWitchBloodDecreaseDir, value);
                return;
            }
            if (_animator.GetCurrentAnimatorStateInfo(0).nameHash != hash)
            {
                _action.CrossFade(hash);
            }
            else
            {
                _action.Play(hash);
            }
            if (witchSfxName != string.Empty)
            {
                SoundManager.PlaySFX(SoundManager.LoadFromGroup(witchSfxName));
            }
            if (playParticle != null)
            {
                playParticle(witch.transform.position);
                playParticle = null;
            }
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnWitchBloodDecreaseDir, value);
            if (witch.cameraShake != null)
            {
                // Shakes for 30 counts at amplitude 0.035.
                witch.cameraShake.shakeCount = 30;
                witch.cameraShake.amplitude = 0.035f;
                witch.cameraShake.Shake();
            }
            // Two frames give the Animator time to start the transition before polling begins.
            ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
            { 
                CompareCurrentAnimator();
            }); 
        });
    }

    void CompareCurrentAnimator()
    {
        // Polls once per frame until layer 0 reports the target hash, which a crossfade reaches
        // only after its transition ends.
        if (_animator == null) return;

        if (ownerStateMachine.currentState != witchBaseState)
            return;

        if (_animator.GetCurrentAnimatorStateInfo(0).nameHash != hash)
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
        if (_animator == null) return;

        if (ownerStateMachine.currentState != witchBaseState)
            return;

        // Waits for normalizedTime above 1, one full pass of the clip. It then marks the state
        // finished and advances one frame later if the state is still current.
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
        {
            if (ownerStateMachine.currentState == witchBaseState)
            {
                witchBaseState.finished = true;
                ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
                {
                    if (ownerStateMachine.currentState == witchBaseState)
                        ownerStateMachine.GoToNextStateInSequecne();
                });
            }
        }
        else
        {
            ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
            { 
                AnimationNormalizedTime();
            });
        }
    }

    void WaitPet()
    {
        // Polls the Princess's current state each frame until its finished flag is set, then
        // advances one frame later if this state is still current.
        if (!princess._petStateMachine.currentState.finished)
        {
            ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
            {
                WaitPet();
            });
        }
        else
        {
            ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
            {
                if (ownerStateMachine.currentState == witchBaseState)
                    ownerStateMachine.GoToNextStateInSequecne();
            });
        }
    }
}
public class WitchFightBehavior : WitchBehavior
{
    public WitchFightBehavior(WitchBaseState _evilnessBaseState)
        : base(_evilnessBaseState)
    {
        
    }
    override public void Behavior()
    {
        witchBaseState.finished = false;

        string witchSfxName = string.Empty;
        float delayTime = 0;
        System.Action<Vector3> playParticle = null;

        // Only Magic1State and Magic2State set a hash, sound and particle.
        switch (stateName)
        {
            case WitchStateEnum.Magic1State:
                hash = _action.magic1Hash;
                witchSfxName = "WitchAttack1";
                playParticle = EffectLibrary.GetInstance().AngryMagic;
                break;
            case WitchStateEnum.Magic2State:
                hash = _action.magic2Hash;
                witchSfxName = "WitchAttack2";
                playParticle = EffectLibrary.GetInstance().PoisonMagicEffect;
                break;
        }
        if (_animator.GetCurrentAnimatorStateInfo(0).nameHash == hash)
        {
            _action.Play(hash);
        }
        else
        {
            _action.CrossFade(hash);
        }
        if (witchSfxName != string.Empty)
        {
            SoundManager.PlaySFX(SoundManager.LoadFromGroup(witchSfxName));
        }
        // delayTime stays 0, so the particle waits only for WaitFor(0). It is skipped if the state
        // has been replaced by then.
        ScheduledTaskManager.main.WaitFor(delayTime).Then(() =>
        {
            if (ownerStateMachine.currentState == witchBaseState)
            {
                if (playParticle != null)
                {
                    playParticle(witch.transform.position);
                    playParticle = null;
                }
            }
        }); 
        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
        { 
            CompareCurrentAnimator();
        }); 
    }

    void CompareCurrentAnimator()
    {
        if (_animator == null) return;

        if (ownerStateMachine.currentState != witchBaseState)
            return;

        if (_animator.GetCurrentAnimatorStateInfo(0).nameHash != hash)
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
        if (_animator == null) return;

        // Unlike the hit behavior, a replaced attack state still marks itself finished, which
        // releases anything polling that flag.
        if (ownerStateMachine.currentState != witchBaseState)
        {
            witchBaseState.finished = true;
            return;
        }

        // The clip counts as done once normalizedTime reaches 1.
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
            {
                AnimationNormalizedTime();
            });
        }
        else
        {
            if (ownerStateMachine.currentState == witchBaseState)
            {
                witchBaseState.finished = true;
                ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
                {
                    if (ownerStateMachine.currentState == witchBaseState)
                        ownerStateMachine.GoToNextStateInSequecne();
                });
            }
        }
    }

    void WaitPet()
    {
        // Same polling as WitchBeHitBehavior.WaitPet.
        if (!princess._petStateMachine.currentState.finished)
        {
            ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
            {
                WaitPet();
            });
        }
        else
        {
            ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
            {
                if (ownerStateMachine.currentState == witchBaseState)
                    ownerStateMachine.GoToNextStateInSequecne();
            });
        }
    }
}

public class WitchNormalBehavior : WitchBehavior
{
    public WitchNormalBehavior(WitchBaseState _evilnessBaseState)
        : base(_evilnessBaseState)
    {

    }
    override public void Behavior()
    {
        // Handles the light reactions and victory. It returns at once if the state is not current,
        // and any other name advances the sequence without playing. witchSfxName is never assigned
        // here, so these states play no sound.
        if (ownerStateMachine.currentState != witchBaseState)
            return;

        string witchSfxName = string.Empty;

        switch (stateName)
        {
            
            case WitchStateEnum.PerfState:
                hash = _action.perfHash;
                break;
            case WitchStateEnum.AnnoyedState:
                hash = _action.annoyedHash;
                break;
            case WitchStateEnum.NoWayState:
                hash = _action.noWayHash;
                break;
            case WitchStateEnum.VictoryState:
                hash = _action.victoryHash;
                break;
            default:
                ownerStateMachine.GoToNextStateInSequecne();
                return;
        }
        if (hash == _animator.GetCurrentAnimatorStateInfo(0).nameHash)
        {
            _action.Play(hash);
        }
        else
        {
            _action.CrossFade(hash);
        }
        if (witchSfxName != string.Empty)
        {
            SoundManager.PlaySFX(SoundManager.LoadFromGroup(witchSfxName));
        }
        ScheduledTaskManager.main.WaitForFrame(2).Then(() =>
        { 
            CompareCurrentAnimator();
        });
    }

    void CompareCurrentAnimator()
    {
        // Same hash polling as in the other behaviors.
        if (_animator == null) return;

        if (ownerStateMachine.currentState != witchBaseState)
            return;

        if (_animator.GetCurrentAnimatorStateInfo(0).nameHash != hash)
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
        if (_animator == null) return;

        if (ownerStateMachine.currentState != witchBaseState)
            return;

        // Keeps polling while normalizedTime is at most 1. Once it passes 1, the sequence advances
        // at once, without the extra frame and without setting finished.
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1)
        {
            ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
            {
                AnimationNormalizedTime();
            });
        }
        else
        {
            if (ownerStateMachine.currentState == witchBaseState)
                ownerStateMachine.GoToNextStateInSequecne();
        }
    }
}
