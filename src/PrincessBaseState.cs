/*
 * Base for the princess states run by PrincessStateMachine. It holds shared references, an
 * optional data object and a completion event, and it defines empty virtual hooks for entering,
 * updating, physics callbacks and exiting that subclasses override. InitState must run before the
 * references are used. OnStateComplete resets the state and then raises the event.
 */
using UnityEngine;


[System.Serializable]
public class PrincessBaseState
{
    public StateEnum stateName;
    public PrincessStateMachine ownerStateMachine;
    public InterruptLevelEnum interrupt;
    public ItemTypeEnum itemType;
    protected StateDataObject _stateData;

    public Animator _animator;

    public Witch witch;
    public Princess princess;
    public PrincessAction _action;

    public bool finished = false;

    private object _dataObject;

    protected PrincessBehavior princessBehavior;

    public float time;

    public delegate void PetStateEventHandler(object userData);

    /// <summary>
    /// Raised with the finishing state itself as its data when OnStateComplete runs.
    /// </summary>
    public event PetStateEventHandler OnStateCompleted;

    protected void StateComplete(object data)
    {
        if (OnStateCompleted != null)
        {
            OnStateCompleted.Invoke(data);
        }
    }

    /// <summary>
    /// Copies references from the owner state machine. The witch is taken only in battle levels;
    /// otherwise it keeps whatever it already held.
    /// </summary>
    public void InitState(){
        princess = ownerStateMachine._princess;
        if(TileGameManager.Instance.levelInfoData.levelType == LevelEnum.Battle)
        {
            witch = ownerStateMachine._witch;
        }
        _animator = princess.animator;
        _action = ownerStateMachine.action;
    }

    public void SetDataObject(object obj)
    {
        // A null argument is ignored, so this cannot clear a stored object; ResetState does that.
        if (obj != null)
        {
            _dataObject = obj;
        }
    }

    public object GetDataObject()
    {
        if (_dataObject != null)
        {
            return _dataObject;
        }
        return null;
    }

    public void ResetState()
    {
        // Sets interrupt back to Interrupt and drops the data object, so a reused instance starts
        // from defaults.
        interrupt = InterruptLevelEnum.Interrupt;       
        _dataObject = null;
    }

    public void OnStateComplete()
    {
        // The reset runs before the event, so handlers already see the default interrupt level and
        // no data object.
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
