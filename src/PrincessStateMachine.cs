using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the princess's states one after another. A new sequence replaces the running state unless
/// that state ignores interrupts; when a sequence runs out the princess goes back to idle
/// (PrincessEmptyState).
/// </summary>
public class PrincessStateMachine : MonoBehaviour
{
	[System.NonSerialized]
	public Princess _princess;
	[System.NonSerialized]
	public Witch _witch;
	[System.NonSerialized]
	public PrincessAction action;
	[System.NonSerialized]
	public PrincessBaseState currentState;

	private Queue<PrincessBaseState> _sequence = new Queue<PrincessBaseState>();
	private StateDataObject _stateData;

	public StateEnum currentStateName
	{
		get { return currentState.stateName; }
	}

	void Awake()
	{
		_princess = GetComponent<Princess>();
		action = new PrincessAction(GetComponent<Animator>());
		currentState = new PrincessEmptyState();
	}

	void Start()
	{
		if(currentState.ownerStateMachine == null)
		{
			EnterState(currentState);
		}
	}

	public void StartSequenceCollection(PrincessStateCollection2 sequence, StateDataObject data)
	{
		if(currentState.interrupt == InterruptLevelEnum.Ignored)
		{
			return;
		}
		currentState.OnExit();
		_sequence = sequence.stateSequence;
		_stateData = data;
		EnterState(_sequence.Count > 0 ? _sequence.Dequeue() : new PrincessEmptyState());
	}

	public void GoToNextStateInSequecne()
	{
		currentState.OnExit();
		currentState.OnStateComplete();
		EnterState(_sequence.Count > 0 ? _sequence.Dequeue() : new PrincessEmptyState());
	}

	private void EnterState(PrincessBaseState state)
	{
		state.ownerStateMachine = this;
		state.SetDataObject(_stateData);
		currentState = state;
		state.InitState();
		state.OnEnter(_stateData);
	}
}
