/*
 * Drives the opponent's reactions by building one-state sequences and handing them to the
 * WitchStateMachine on the same object. Player taps, the idle timer in RandomAction and combo
 * notifications start the light reactions (Perf, NoWay, Annoyed), Play drains queued item types
 * into hit-by-magic states, and Lose and OnWin start the end-of-match states. Init cross-links
 * this witch and the Princess so each side's state machine can reach the other. Every action
 * follows one pattern: a new StateDataObject, a new WitchStateCollection holding one state with
 * its interrupt level, then StartSequenceCollection.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Witch : Actor
{
    /// <summary>
    /// Fetched in Start. Every action method and Init dereference it, so none of them may run
    /// before Start.
    /// </summary>
    public WitchStateMachine _witchStateMachine;
    GameObject Evilness_Lord;
    void Awake()
    {
        animator = GetComponent<Animator>();

        // Layer 1 gets full weight only when the controller has a second layer. All playback in
        // WitchAction targets layer 0.
        if (animator.layerCount >= 2)
        {
            animator.SetLayerWeight(1, 1f);
        }
        // Counts taps: TouchActor raises it to 1 or 2 and wraps it back to 0 after 2.
        _randomState = 0;

        time = 5;

        // Play drains this queue, so it must exist before any item type is enqueued.
        itemTypeSequence = new System.Collections.Generic.Queue<ItemTypeEnum>();
    }

    void Start()
    {
        _witchStateMachine = GetComponent<WitchStateMachine>();
        Evilness_Lord = gameObject;
    }

    public void Init()
    {
        // Only battle levels link the two characters. In other level types _pet is left as it was.
        if (TileGameManager.Instance.levelInfoData.levelType == LevelEnum.Battle)
        {
            _witchStateMachine._pet = root.GetComponentInChildren<Princess>();
            // Attack1 and Attack2 read _pet, so they depend on this link being made.
            if (_witchStateMachine._pet == null) return;
            _witchStateMachine._pet._petStateMachine._witch = this;
            _witchStateMachine._pet._witchStateMachine = this._witchStateMachine;
        }
    }

    protected override void TouchActor()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Taps only count while the witch is idle (EmptyState), so a tap never cuts into a
            // running sequence.
            if (_witchStateMachine.currentStateName != WitchStateEnum.EmptyState)
                return;

            if (_playerCamera != null)
            {
                Ray ray = _playerCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // The ray reaches 2000 units, and only a hit on an object named EnemyCollider
                // counts.
                if (Physics.Raycast(ray, out hit,2000))
                {
                    if (hit.transform.name == "EnemyCollider")
                    {
                        // Taps alternate. On the first tap 0 becomes 1 and Perf plays. On the
                        // second, 1 becomes 2, NodNo plays and the counter wraps to 0, so the
                        // third tap plays Perf again.
                        _randomState++;
                        // Restores time to 5, the same value Awake sets.
                        time = 5;
                        FreeTimeAction(_randomState);
                        if (_randomState >= 2)
                            _randomState = 0;
                    }
                }
            }
        }
    }
    public override void FreeTimeAction(int a)
    {
        // 1 maps to Perf and 2 to NodNo. Any other value does nothing.
        switch (a)
        {
            case 1:
                Perf();
                break;
            case 2:
                NodNo();
                break;
        }
    }
    public override void RandomAction()
    {
        // While idle, randomTime falls by the frame's delta time. When it reaches 0, a new wait of
        // 7 to 14 whole seconds is drawn (integer Random.Range excludes 15), and Random.Range(1,
        // 3) picks 1 or 2, that is Perf or NodNo.
        if (_witchStateMachine.currentStateName == WitchStateEnum.EmptyState)
        {
            randomTime -= Time.deltaTime;
            if (randomTime <= 0)
            {
                randomTime = Random.Range(7, 15);
                FreeTimeAction(Random.Range(1, 3));
            }
        }
        else 
        {
            // While any state runs, the countdown is redrawn every frame as a float from 6 to 15.
            // An idle action therefore comes at least 6 seconds after the witch returns to idle.
            randomTime = Random.Range(6f, 15f);
        }
    }

    public override void PlayAnimation()
    {
        
    }

    public override void Combo(int combo)
    {
        // The combo value is not used. After WaitFor(0.5f), Annoyed plays only if the witch is
        // idle or already in a light reaction, so hit, attack, win and lose states are never
        // replaced by it.
        ScheduledTaskManager.main.WaitFor(0.5f).Then( () => 
        {
            if (_witchStateMachine.currentStateName == WitchStateEnum.EmptyState ||
             _witchStateMachine.currentStateName == WitchStateEnum.PerfState ||
             _witchStateMachine.currentStateName == WitchStateEnum.NoWayState ||
             _witchStateMachine.currentStateName == WitchStateEnum.AnnoyedState)
            {
                Annoyed();
            }
        });
    }

    public override void Play()
    {
        // Count is read once because Dequeue shrinks the queue during the loop. The loop removes
        // exactly the items present at the start, each starting its own single-state sequence in
        // queue order.
        int count = itemTypeSequence.Count;
        if (count == 0) return;
        for (int i = 1; i <= count; i++)
        {
            ItemTypeEnum type = itemTypeSequence.Dequeue();
            switch (type)
            {
                // Cake starts HitByMagic1 and FryingPan starts HitByMagic2. Other types are
                // dequeued and dropped.
                case ItemTypeEnum.Cake:
                    HitByMagic1();
                    break;
                case ItemTypeEnum.FryingPan:
                    HitByMagic2();
                    break;
                default:
                    break;
            }
        }
    }

    #region Evilness States
    public void Lose()
    {
        StateDataObject data = new StateDataObject();

        WitchStateCollection stateSequence = new WitchStateCollection();
        WitchLoseState loseState = new WitchLoseState();
        // Lose is the only action given InterruptLevelEnum.Ignored; every other action uses
        // Interrupt.
        loseState.interrupt = InterruptLevelEnum.Ignored;
        stateSequence.AddState(loseState);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }
    public void OnWin()
    {
        StateDataObject data = new StateDataObject();

        WitchStateCollection stateSequence = new WitchStateCollection();
        WitchVictoryState victoryState = new WitchVictoryState();
        victoryState.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(victoryState);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }

    public void Perf()
    {
        StateDataObject data = new StateDataObject();

        WitchStateCollection stateSequence = new WitchStateCollection();
        WitchPerfState perfState = new WitchPerfState();
        perfState.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(perfState);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }
    public void NodNo()
    {
        StateDataObject data = new StateDataObject();

        WitchStateCollection stateSequence = new WitchStateCollection();
        WitchNoWayState noWayState = new WitchNoWayState();
        noWayState.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(noWayState);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }
    void Annoyed()
    {
        StateDataObject data = new StateDataObject();

        WitchStateCollection stateSequence = new WitchStateCollection();
        WitchAnnoyedState annoyedState = new WitchAnnoyedState();
        annoyedState.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(annoyedState);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }
    void WrongMove()
    {

    }

    void Attack1()
    {
        // Skips its own Magic1 while the Princess is in Magic1 or Magic2. It reads _pet, which
        // Init sets.
        if (_witchStateMachine._pet._petStateMachine.currentStateName == StateEnum.Magic1
            || _witchStateMachine._pet._petStateMachine.currentStateName == StateEnum.Magic2)
        {
            return;
        }
        Magic1();
    }

    void FourSteps()
    {

    }

    void Magic1()
    {
        StateDataObject data = new StateDataObject();

        WitchStateCollection stateSequence = new WitchStateCollection();
        WitchMagic1State magic1State = new WitchMagic1State();
        magic1State.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(magic1State);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }

    void Attack2()
    {
        // Same guard as Attack1, followed by Magic2.
        if (_witchStateMachine._pet._petStateMachine.currentStateName == StateEnum.Magic1
            || _witchStateMachine._pet._petStateMachine.currentStateName == StateEnum.Magic2)
        {
            return;
        }

        Magic2();
    }

    void Magic2()
    {
        StateDataObject data = new StateDataObject();

        WitchStateCollection stateSequence = new WitchStateCollection();
        WitchMagic2State magic2State = new WitchMagic2State();
        magic2State.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(magic2State);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }

    void HitByAttack1()
    {
        // While a hit-by-magic reaction plays, an attack only reports Princess_Attack1Damage to
        // the UI and keeps the current animation. Otherwise it starts a HitByAttack1 state, for
        // which WitchBeHitBehavior reports the same config value.
        if (_witchStateMachine.currentStateName == WitchStateEnum.HitByMagic1
            || _witchStateMachine.currentStateName == WitchStateEnum.HitByMagic2)
        {
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnWitchBloodDecreaseDir, ConfigContext.Instance.configFiles.Damage.Princess_Attack1Damage);
        }
        else
        {
            StateDataObject data = new StateDataObject();

            WitchHitByAttack1State hitByAttack1State = new WitchHitByAttack1State();
            WitchStateCollection stateSequence = new WitchStateCollection();
            hitByAttack1State.interrupt = InterruptLevelEnum.Interrupt;
            stateSequence.AddState(hitByAttack1State);

            _witchStateMachine.StartSequenceCollection(stateSequence, data);
        }
    }

    void HitByAttack2()
    {
        // Same as HitByAttack1, but with Princess_Attack2Damage and a HitByAttack2 state.
        if (_witchStateMachine.currentStateName == WitchStateEnum.HitByMagic1
            || _witchStateMachine.currentStateName == WitchStateEnum.HitByMagic2)
        {
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnWitchBloodDecreaseDir, ConfigContext.Instance.configFiles.Damage.Princess_Attack2Damage);
        }
        else
        {
            StateDataObject data = new StateDataObject();

            WitchStateCollection stateSequence = new WitchStateCollection();
            WitchHitByAttack2State hitByAttack2State = new WitchHitByAttack2State();
            hitByAttack2State.interrupt = InterruptLevelEnum.Interrupt;
            stateSequence.AddState(hitByAttack2State);

            _witchStateMachine.StartSequenceCollection(stateSequence, data);
        }
    }

    void HitByMagic1()
    {
        // Unlike the attack hits, magic hits always start a new state, without checking the
        // current one.
        StateDataObject data = new StateDataObject();

        WitchHitByMagic1State hitByMagic1State = new WitchHitByMagic1State();
        WitchStateCollection stateSequence = new WitchStateCollection();
        hitByMagic1State.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(hitByMagic1State);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }

    void HitByMagic2()
    {
        StateDataObject data = new StateDataObject();

        WitchHitByMagic2State hitByMagic2State = new WitchHitByMagic2State();
        WitchStateCollection stateSequence = new WitchStateCollection();
        hitByMagic2State.interrupt = InterruptLevelEnum.Interrupt;
        stateSequence.AddState(hitByMagic2State);

        _witchStateMachine.StartSequenceCollection(stateSequence, data);
    }
    #endregion

    void OnDestroy()
    {
        
    }
}
