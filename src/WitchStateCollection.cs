/*
 * Holds an ordered sequence of witch states. AddState appends, so states come out in the order
 * they were added.
 */
using System.Collections.Generic;

/// <summary>
/// 状态集合
/// </summary>
public class WitchStateCollection
{
    public Queue<WitchBaseState> stateSequence;

    PrincessStateMachine _petStateMachine;

    public WitchStateCollection()
    {
        stateSequence = new Queue<WitchBaseState>();
    }

    public void AddState(WitchBaseState state)
    {
        stateSequence.Enqueue(state);
    }
}
