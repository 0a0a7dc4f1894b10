/// <summary>
/// Runs a tile's states (the board's part; PetStateCollection only needs the type).
/// </summary>
public class TileStateMachine
{
}
