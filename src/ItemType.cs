/// <summary>
/// The items a player can own and use. The handlers unbox it from an int, so it stays int-backed.
/// </summary>
public enum ItemType
{
	FiveMoreLife,
	TwityNineMoreLife,
	Hammer,
	HorizontalMagicStick,
	VerticalMagicStick,
	CrossMagicStick,
	SwappingItem,
	FiveMoreSteps,
	FiveMoreTime,
	ResurrectionInGame,
	EnergyBallFiveDestroyer,
	RandomDestroyer,
	RaiseTenPerDestroyer
}
