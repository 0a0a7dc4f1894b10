/*
 * Holds one witch state's data: its name, interrupt level, delay, finished flag and the references
 * a behavior needs. InitState copies the Princess, Witch, Animator and WitchAction from
 * ownerStateMachine, which must already be set. It also has to run before a WitchBehavior is built
 * from the state, because the behavior's constructor copies those fields. OnStateComplete resets
 * the state and then raises OnStateCompleted with the state itself as the argument. The virtual
 * hooks are empty here.
 */
using UnityEngine;

[System.Serializable]
public class WitchBaseState
{
    public WitchStateEnum stateName;

    public WitchStateMachine ownerStateMachine;

    public ItemTypeEnum itemType;

    /// <summary>
    /// ResetState restores this to Interrupt, so an Ignored level lasts only until the state
    /// completes once.
    /// </summary>
    public InterruptLevelEnum interrupt;

    /// <summary>
    /// A WitchBehavior also holds a back reference to its state in witchBaseState.
    /// </summary>
    public WitchBehavior witchBehavior;

    public delegate void EvilnessStateEventHandler(object userData);

    public event EvilnessStateEventHandler OnStateCompleted;

    protected StateDataObject _stateData;

    public Animator _animator;

    public Witch evilness;

    public Princess pet;

    public WitchAction _action;

    object _dataObject = null;

    /// <summary>
    /// WitchBeHitBehavior waits this many seconds before the hit plays. 0 means no wait.
    /// </summary>
    public float time = 0f;

    /// <summary>
    /// Behaviors clear this when they start and set it when the animation has played through.
    /// WaitPet loops poll the same flag on the other character's current state.
    /// </summary>
    public bool finished = false;
    protected void StateComplete(object data)
    {
        // The event is raised only when a handler is subscribed.
        if (OnStateCompleted != null)
        {
            OnStateCompleted(data);
        }
    }

    public void InitState()
    {
        pet = ownerStateMachine._pet;
        evilness = ownerStateMachine._witch;
        _animator = evilness.animator;
        _action = ownerStateMachine.action;
    }

    public void SetDataObject(object obj)
    {
        // Null is ignored, so this cannot clear the data; only ResetState does.
        if (obj != null)
        {
            _dataObject = obj;
        }
    }

    public object GetDataObject()
    {
        if (_dataObject != null)
            return _dataObject;
        else
            return null;
    }

    public void ResetState()
    {
        interrupt = InterruptLevelEnum.Interrupt;
        _dataObject = null;
    }

    public void OnStateComplete()
    {
        // Reset runs before the event, so handlers already see the Interrupt level and no data
        // object.
        ResetState();

        StateComplete(this);
    }

    public virtual void OnEnter()
    {

    }

    public virtual void OnEnter(object data)
    {

    }

    public virtual void Reason()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnFixedUpdate()
    {
    }

    public virtual void OnLateUpdate()
    {
    }
    public virtual void DoOnTriggerEnter(Collider other)
    {
    }

    public virtual void DoOnTriggerStay(Collider other)
    {
    }

    public virtual void DoOnTriggerExit(Collider other)
    {
    }

    public virtual void DoOnCollisionEnter(Collision other)
    {
    }
    public virtual void DoOnCollisionStay(Collision other)
    {
    }
    public virtual void DoOnCollisionExit(Collision other)
    {
    }
    public virtual void OnExit()
    {
    }
    
}
