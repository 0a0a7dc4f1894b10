/*
 * Drives the princess character by reacting to taps, idle timers, combos and queued items. Each
 * reaction builds a one-state sequence and hands it to the PrincessStateMachine. Awake caches the
 * animator and the state machine, Start picks which collider name counts as a tap, and Init, in
 * battle levels, links the princess and the witch state machines to each other. Hit handling polls
 * the witch's state one frame at a time until the witch reaches a magic state or a victory or lose
 * state. It then plays a hit animation or sends a blood-decrease message to the UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Princess : Actor
{
    /// <summary>
    /// Filled in Awake from a component on the same object; the action methods below start their
    /// sequences through it, so it must exist before any of them run.
    /// </summary>
    public PrincessStateMachine _petStateMachine;
    /// <summary>
    /// Set only by Init in battle levels. The wait loops read the witch's current state from it.
    /// </summary>
    public WitchStateMachine _witchStateMachine;

    /// <summary>
    /// Name of the collider a tap ray must hit, chosen in Start.
    /// </summary>
    private string choose;


    void Awake()
    {
        animator = GetComponent<Animator>();
		// Countdown value shared with Actor; TouchActor sets it back to 5 on each accepted tap.
		time = 5f;

        // Layer 1 is raised to full weight only when the controller has a second layer, so
        // single-layer controllers are left as they are.
        if (animator.layerCount >= 2)
        {
            animator.SetLayerWeight(1, 1f);
        }

        _petStateMachine = GetComponent<PrincessStateMachine>();
        _randomState = 0;
        itemTypeSequence = new Queue<ItemTypeEnum>();
    }

    void Start()
    {
        // Battle levels accept taps on the object named PetCollider and other levels on
        // MiddleCollider; TouchActor compares the hit transform's name with this string.
        if(ConditionConfig.Instance.levelType == LevelEnum.Battle){
            choose = "PetCollider"; 
        }else{
            choose = "MiddleCollider";
        }

		// If a camera with this name exists, depth 1.5 sets its draw order: cameras with higher
		// depth render later, over those with lower depth.
		GameObject camera = GameObject.Find ("tk2dScoreCam");

		if (camera != null){
			camera.GetComponent<Camera>().depth = 1.5f;
		}
    }

	public void Init(){
		if(TileGameManager.Instance.levelInfoData.levelType == LevelEnum.Battle)
		{
			_witchStateMachine = root.GetComponentInChildren<WitchStateMachine>();

			// With no witch under root, the links are skipped and the princess runs on her own.
			if(_witchStateMachine == null){
				return;
			}

			// Two-way link: the princess state machine gets the witch, and the witch state machine
			// gets this princess.
			_petStateMachine._witch = _witchStateMachine._witch;
			_witchStateMachine._pet = this;

		}
	}

    //与敌人决斗时角色互动.
    public override void Combo(int combo)
    {
        // Surprise only interrupts the calm states: empty, perf, touched, or a surprise already
        // running. In any other state the combo is ignored.
        if (_petStateMachine.currentStateName != StateEnum.EmptyState && _petStateMachine.currentStateName != StateEnum.PerfState && _petStateMachine.currentStateName != StateEnum.TouchedState&& _petStateMachine.currentStateName != StateEnum.Surprise)
            return;
        Surprise();
    }

    //触摸角色互动.
    protected override void TouchActor()
    {
        // A tap is handled only on the frame the button is pressed, and only while the princess is
        // in the empty state, so taps during an action are dropped.
        if (Input.GetMouseButtonDown(0))
        {
            if (_petStateMachine.currentState.stateName != StateEnum.EmptyState)
                return;
            if (_playerCamera != null)
            {
                Ray ray = _playerCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

				// The ray reaches 2000 units, and only a hit whose transform name equals choose
				// counts.
				if (Physics.Raycast(ray, out hit, 2000f))
				{
                    if (hit.transform.name == choose)
                    {
                        // The counter rises before it is used, so taps give actions 1, 2 and 3 in
                        // turn. From 0, a tap plays 1 (Perf), the next plays 2 and the next plays
                        // 3 (Bored), after which the counter wraps to 0.
                        _randomState++;
						time = 5f;
                        FreeTimeAction(_randomState);
                        if (_randomState >= 3)
                            _randomState = 0;
                    }
                }
            }
        }
    }

    public override void RandomAction()
    {
        // The idle timer only runs in the empty state, and each frame subtracts Time.deltaTime
        // from it.
        if (_petStateMachine.currentStateName == StateEnum.EmptyState)
        {
            randomTime -= Time.deltaTime;
            if (randomTime <= 0)
            {
                // Integer Random.Range leaves out the top value, so the next delay is 7 to 14 and
                // the action is 1 to 3.
                randomTime = Random.Range(7,15);
                FreeTimeAction(Random.Range(1,4));
            }

        }
        else
        {
            // While an action is running, the timer is re-armed to a float from 8 to 11 (float
            // Random.Range includes both ends). This stops a random action from firing right after
            // an action ends.
            randomTime = Random.Range(8f,11f);
        }
    }

    /// <summary>
    /// Maps 1 to Perf, 2 to Touch in battle levels or Perf elsewhere, and 3 to Bored; any other
    /// value does nothing.
    /// </summary>
    public override void FreeTimeAction(int a)
    {
        switch (a)
        {    
            case 1:
                Perf();
                break;
            case 2:
			if(TileGameManager.Instance.levelInfoData.levelType == LevelEnum.Battle)
			{
				Touch();
			}
			else
			{
				Perf();
			}
                break;
            case 3:
                Bored();
                break;
            default:
                break;
        }
           
    }


    public override void PlayAnimation()
    { 
    }

	//公主展示.
	public override void Play()
	{

        // The count is taken once, so exactly that many items are dequeued; items added during the
        // loop wait for the next call.
        int length = itemTypeSequence.Count;

        if (length == 0)
            return;
        for (int i = 1; i <= length; i++)
        {
            ItemTypeEnum itemType = itemTypeSequence.Dequeue();
            switch (itemType)
            {
                case ItemTypeEnum.Cake:
                    // Here continue skips to the next item, so a cake or frying pan that arrives
                    // while a magic state is current is dropped, not requeued. Items of other
                    // types are also removed without effect.
                    if (_petStateMachine.currentStateName == StateEnum.Magic1 || _petStateMachine.currentStateName == StateEnum.Magic2)
                        continue;
                    Magic1();
                    break;
                case ItemTypeEnum.FryingPan:
                    if (_petStateMachine.currentStateName == StateEnum.Magic1 || _petStateMachine.currentStateName == StateEnum.Magic2)
                        continue;
                    Magic2();
                    break;
            }
        }
	}

    #region 角色动作

    //待机 
    private void Idle()
    {
        if (_petStateMachine.currentStateName == StateEnum.EmptyState)
            return;

        // This is the pattern the animation actions below repeat: a new StateDataObject and a
        // one-state PrincessStateCollection2 whose state is marked Interrupt, passed to
        // StartSequenceCollection.
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessEmptyState emptyState = new PrincessEmptyState();
        emptyState.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(emptyState);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //惊喜(buff)
    private void Surprise()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessSurpriseState surpriseState = new PrincessSurpriseState();
        surpriseState.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(surpriseState);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //无聊(enemy)
    private void Bored()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessBoredState boredState = new PrincessBoredState();
        boredState.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(boredState);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //触碰状态
    private void Touch()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessTouchedState touchedState = new PrincessTouchedState();
        touchedState.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(touchedState);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //攻击1
    private void Attack1()
    {
        // Attacks do not cut into a running Magic1 or Magic2 state.
        if (_petStateMachine.currentStateName == StateEnum.Magic1 || _petStateMachine.currentStateName == StateEnum.Magic2)
            return;
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessAttack1State attack1State = new PrincessAttack1State();
        attack1State.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(attack1State);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //攻击2
    private void Attack2()
    {
        if (_petStateMachine.currentStateName == StateEnum.Magic1 || _petStateMachine.currentStateName == StateEnum.Magic2)
            return;
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessAttack2State attack2State = new PrincessAttack2State();
        attack2State.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(attack2State);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //魔法1
    private void Magic1()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessMagic1State magic1State = new PrincessMagic1State();
        magic1State.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(magic1State);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //魔法2
    private void Magic2()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessMagic2State magic2State = new PrincessMagic2State();
        magic2State.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(magic2State);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //被击(1)
    private void Dizzy1()
    {
        // While the princess is casting magic, no hit animation plays; the UI only gets the witch
        // magic 1 damage message.
        if (_petStateMachine.currentStateName == StateEnum.Magic1 || _petStateMachine.currentStateName == StateEnum.Magic2)
        {
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPrinBloodDecreaseDir,ConfigContext.Instance.configFiles.Damage.Witch_Magic1Damage);
        }else{
            Hit1();
        }
    }

    public void CanBeHit1()
    {
        // Waits for the witch only when magic1 is set and magic2 is not. Otherwise it clears
        // magic1 and sends the magic 1 damage to the UI at once.
        if (magic1 && !magic2)
        {
            WaitForWitchMagic1();
        }
        else
        {
            magic1 = false;
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPrinBloodDecreaseDir, ConfigContext.Instance.configFiles.Damage.Witch_Magic1Damage);
        }
    }

    public void WaitForWitchMagic1()
    {
        // Runs the check one frame later. Each pass that finds the witch in neither magic state,
        // and not in victory or lose, schedules another pass, so this polls frame by frame.
        ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
        {
            // If the witch is in Magic1, Hit1 plays unless the enemy is dying, in which case
            // polling simply stops.
            if (_witchStateMachine.currentStateName == WitchStateEnum.Magic1State)
            {
                if (!TileGameManager.Instance.enemyDying)
                {
                    magic1 = false;
                    Hit1();
                }
            }
            else if (_witchStateMachine.currentStateName == WitchStateEnum.Magic2State)
            {
                NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPrinBloodDecreaseDir, ConfigContext.Instance.configFiles.Damage.Witch_Magic1Damage);
            }else
            {
                // A victory or lose state ends the polling with no effect.
                if(_witchStateMachine.currentStateName != WitchStateEnum.VictoryState && _witchStateMachine.currentStateName != WitchStateEnum.LoseState)
                {
                    WaitForWitchMagic1();
                }
            }
        });
    }

    //被击(2)
    private void Dizzy2()
    {
        if (_petStateMachine.currentStateName == StateEnum.Magic1 || _petStateMachine.currentStateName == StateEnum.Magic2)
        {
            NotifyUtil.SendNotifyToUI(UIMessageEnum.OnPrinBloodDecreaseDir,ConfigContext.Instance.configFiles.Damage.Witch_Magic2Damage);
        }else{
            Hit2();
        }
    }

    public void WaitForWitchMagic2()
    {
        // Uses the same frame-by-frame poll as WaitForWitchMagic1, but it only reacts to the
        // witch's Magic2 state, playing Hit2 unless the enemy is dying.
        ScheduledTaskManager.main.WaitForFrame(1).Then(() =>
        {
            if (_witchStateMachine.currentStateName == WitchStateEnum.Magic2State)
            {
                if (!TileGameManager.Instance.enemyDying)
                {
                    magic1 = false;
                    Hit2();
                }
            }else
            {
                if(_witchStateMachine.currentStateName != WitchStateEnum.VictoryState && _witchStateMachine.currentStateName != WitchStateEnum.LoseState)
                {
                    WaitForWitchMagic2();
                }
            }
        });
    }

    //受攻击1
    private void Hit1()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessHit1State hit1State = new PrincessHit1State();
        hit1State.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(hit1State);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }
 
    //受攻击2
    private void Hit2()
    {
		StateDataObject stateData = new StateDataObject();

		PrincessStateCollection2 sequence = new PrincessStateCollection2();
		PrincessHit2State hit2State = new PrincessHit2State();
		hit2State.interrupt = InterruptLevelEnum.Interrupt;
		sequence.AddState(hit2State);

		_petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    private void WrongMove()
    {
        
    }
    

    //展示
    public void Perf()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessPerfState perfState = new PrincessPerfState();
        perfState.interrupt = InterruptLevelEnum.Interrupt;
		sequence.AddState(perfState);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

    //失败
    private void Lose()
    {
        StateDataObject stateData = new StateDataObject();

        PrincessStateCollection2 sequence = new PrincessStateCollection2();
        PrincessLoseState failureState = new PrincessLoseState();
        failureState.interrupt = InterruptLevelEnum.Interrupt;
        sequence.AddState(failureState);

        _petStateMachine.StartSequenceCollection(sequence, stateData);
    }

	//胜利
	private void OnWin(){
		StateDataObject stateData = new StateDataObject();

		PrincessStateCollection2 sequence = new PrincessStateCollection2();
		PrincessVictoryState victoryState = new PrincessVictoryState();
		victoryState.interrupt = InterruptLevelEnum.Interrupt;
		sequence.AddState(victoryState);

		_petStateMachine.StartSequenceCollection(sequence, stateData);
	}

    private void Resurrection()
    {
        // Only spawns the effect at the current position; the state machine is not touched.
        EffectLibrary.GetInstance().Resurrection(this.transform.position);
    }

    #endregion
}
