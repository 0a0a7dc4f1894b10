/*
 * Holds a first-in, first-out queue of tile states, filled through AddState and read from the
 * public field.
 */
using System.Collections.Generic;

public class PetStateCollection 
{
    public Queue<TileBaseState> stateSequence;

    private TileStateMachine _petStateMachine;


    public PetStateCollection()
    {
        stateSequence = new Queue<TileBaseState>();
    }


    public void AddState(TileBaseState state)
    {
        stateSequence.Enqueue(state);
    }
}
