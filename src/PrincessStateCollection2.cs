using System.Collections.Generic;

/// <summary>
/// An ordered sequence of princess states; they run in the order AddState put them in.
/// </summary>
public class PrincessStateCollection2
{
	public Queue<PrincessBaseState> stateSequence;

	public PrincessStateCollection2()
	{
		stateSequence = new Queue<PrincessBaseState>();
	}

	public void AddState(PrincessBaseState state)
	{
		stateSequence.Enqueue(state);
	}
}
