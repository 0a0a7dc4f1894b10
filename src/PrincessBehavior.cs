/*
 * Base for princess behaviours. The constructor copies the references held by a PrincessBaseState,
 * plus the EffectLibrary instance, and subclasses implement Behavior.
 */
using UnityEngine;

public abstract class PrincessBehavior {
    
    protected int hash;
    protected StateEnum stateName;
    protected Princess princess;
    protected Witch witch;
    protected Animator _animator;
    protected PrincessAction _action;

    protected PrincessStateMachine ownerStateMachine;

    protected PrincessBaseState princessBaseState;

    protected EffectLibrary effect;

    public abstract void Behavior ();

    protected PrincessBehavior(PrincessBaseState _princessBaseState)
    { 
        // Values are copied once at construction, so the state's InitState must have run first,
        // and later changes on the state are not seen here.
        princessBaseState = _princessBaseState;
        princess = _princessBaseState.princess;
        witch = _princessBaseState.witch;
        _animator = princessBaseState._animator;
        _action = _princessBaseState._action;
        ownerStateMachine = _princessBaseState.ownerStateMachine;
        stateName = _princessBaseState.stateName;
        effect = EffectLibrary.GetInstance();
    }
}
