using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the witch's states one after another. A new sequence replaces the running state unless
/// that state ignores interrupts; when a sequence runs out the witch goes back to idle
/// (WitchEmptyState).
/// </summary>
public class WitchStateMachine : MonoBehaviour
{
	[System.NonSerialized]
	public Witch _witch;
	[System.NonSerialized]
	public Princess _pet;
	[System.NonSerialized]
	public WitchAction action;
	[System.NonSerialized]
	public WitchBaseState currentState;

	private Queue<WitchBaseState> _sequence = new Queue<WitchBaseState>();
	private StateDataObject _stateData;

	public WitchStateEnum currentStateName
	{
		get { return currentState.stateName; }
	}

	void Awake()
	{
		_witch = GetComponent<Witch>();
		action = new WitchAction(GetComponent<Animator>());
		currentState = new WitchEmptyState();
	}

	void Start()
	{
		if(currentState.ownerStateMachine == null)
		{
			EnterState(currentState);
		}
	}

	public void StartSequenceCollection(WitchStateCollection sequence, StateDataObject data)
	{
		if(currentState.interrupt == InterruptLevelEnum.Ignored)
		{
			return;
		}
		currentState.OnExit();
		_sequence = sequence.stateSequence;
		_stateData = data;
		EnterState(_sequence.Count > 0 ? _sequence.Dequeue() : new WitchEmptyState());
	}

	public void GoToNextStateInSequecne()
	{
		currentState.OnExit();
		currentState.OnStateComplete();
		EnterState(_sequence.Count > 0 ? _sequence.Dequeue() : new WitchEmptyState());
	}

	private void EnterState(WitchBaseState state)
	{
		state.ownerStateMachine = this;
		state.SetDataObject(_stateData);
		currentState = state;
		state.InitState();
		state.OnEnter(_stateData);
	}
}
