/// <summary>
/// The princess's states, one per PrincessXState class.
/// </summary>
public enum StateEnum
{
	EmptyState,
	PerfState,
	TouchedState,
	BoredState,
	Surprise,
	Attack1,
	Attack2,
	Magic1,
	Magic2,
	Hit1,
	Hit2,
	LoseState,
	VictoryState
}
