/*
 * Wraps an Animator with cached state hashes and one Play/CrossFade pair per witch animation, all
 * on layer 0. Behaviors compare these hashes with GetCurrentAnimatorStateInfo(0).nameHash, so each
 * string is a full path that must match a Base Layer state in the controller exactly, including
 * case. Play restarts a state from its first frame, and CrossFade blends into it over a normalized
 * duration of 0.14. Every call does nothing when the Animator is null.
 */
using UnityEngine;

public class WitchAction
{
    /// <summary>
    /// Public so behaviors can pick a hash and pass it to Play(int) or CrossFade(int). annoyedHash
    /// is reachable only that way.
    /// </summary>
    public int idleHash;
    public int perfHash;
    public int magic1Hash;
    public int magic2Hash;
    public int hitByAttack1Hash;
    public int hitByAttack2Hash;
    public int hitByMagic1Hash;
    public int hitByMagic2Hash;
    public int loseHash;
    public int noWayHash;
    public int victoryHash;
    public int annoyedHash;
    Animator _animator;

    public WitchAction(Animator animator)
    {
        // May be null. Every method then returns without effect.
        this._animator = animator;
        idleHash = Animator.StringToHash("Base Layer.Idle");
        perfHash = Animator.StringToHash("Base Layer.Perf");
        magic1Hash = Animator.StringToHash("Base Layer.Magic1");
        magic2Hash = Animator.StringToHash("Base Layer.Magic2");
        hitByAttack1Hash = Animator.StringToHash("Base Layer.HitByAttack1");
        hitByAttack2Hash = Animator.StringToHash("Base Layer.HitByAttack2");
        hitByMagic1Hash = Animator.StringToHash("Base Layer.HitByMagic1");
        hitByMagic2Hash = Animator.StringToHash("Base Layer.HitByMagic2");
        // The path is spelled Noway, so the controller state must use the same spelling for
        // nameHash comparisons to match.
        noWayHash = Animator.StringToHash("Base Layer.Noway");
        loseHash = Animator.StringToHash("Base Layer.Lose");
        victoryHash = Animator.StringToHash("Base Layer.Victory");
        annoyedHash = Animator.StringToHash("Base Layer.Annoyed");
    }
    public void Play(int hash)
    {
        if (_animator == null) return;

        // Layer 0 at normalized time 0 replays from the start even if the state is already
        // playing.
        _animator.Play(hash, 0, 0);
    }
    public void CrossFade(int hash)
    {
        if (_animator == null) return;

        // Behaviors call Play instead of this when the target state is already current.
        _animator.CrossFade(hash, 0.14f, 0);
    }

    /// <summary>
    /// Fixed-hash shorthands for Play and CrossFade. Each pair repeats the same null check, layer
    /// and 0.14 timing.
    /// </summary>
    public void Victory()
    {
        if (_animator == null) return;

        _animator.Play(victoryHash, 0, 0);
    }
    public void VictoryCrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(victoryHash, 0.14f, 0);
    }

    public void Idle()
    {
        if (_animator == null) return;

        _animator.Play(idleHash, 0, 0);
    }
    public void IdleCrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(idleHash, 0.14f, 0);
    }

    public void Perf()
    {
        if (_animator == null) return;

        _animator.Play(perfHash, 0, 0);
    }
    public void PerfCrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(perfHash, 0.14f, 0);
    }

    public void Magic1()
    {
        if (_animator == null) return;

        _animator.Play(magic1Hash, 0, 0);
    }
    public void Magic1CrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(magic1Hash, 0.14f, 0);
    }

    public void Magic2()
    {
        if (_animator == null) return;

        _animator.Play(magic2Hash, 0, 0);
    }
    public void Magic2CrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(magic2Hash, 0.14f, 0);
    }

    public void HitByAttack1()
    {
        if (_animator == null) return;

        _animator.Play(hitByAttack1Hash, 0, 0);
    }
    public void HitByAttack1CrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(hitByAttack1Hash, 0.14f, 0);
    }

    public void HitByAttack2()
    {
        if (_animator == null) return;

        _animator.Play(hitByAttack2Hash, 0, 0);
    }
    public void HitByAttack2CrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(hitByAttack2Hash, 0.14f, 0);
    }

    public void HitByMagic1()
    {
        if (_animator == null) return;

        _animator.Play(hitByMagic1Hash, 0, 0);
    }
    public void HitByMagic1CrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(hitByMagic1Hash, 0.14f, 0);
    }

    public void HitByMagic2()
    {
        if (_animator == null) return;

        _animator.Play(hitByMagic2Hash, 0, 0);
    }
    public void HitByMagic2CrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(hitByMagic2Hash, 0.14f, 0);
    }

    public void NoWay()
    {
        if (_animator == null) return;

        _animator.Play(noWayHash, 0, 0);
    }
    public void NoWayCrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(noWayHash, 0.14f, 0);
    }

    public void Lose()
    {
        if (_animator == null) return;

        _animator.Play(loseHash, 0, 0);
    }
    public void LoseCrossFade()
    {
        if (_animator == null) return;

        _animator.CrossFade(loseHash, 0.14f, 0);
    }
}
