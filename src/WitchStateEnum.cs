/// <summary>
/// The witch's states, one per WitchXState class; EmptyState is her idle.
/// </summary>
public enum WitchStateEnum
{
	EmptyState,
	PerfState,
	AnnoyedState,
	NoWayState,
	VictoryState,
	LoseState,
	Magic1State,
	Magic2State,
	HitByAttack1,
	HitByAttack2,
	HitByMagic1,
	HitByMagic2
}
