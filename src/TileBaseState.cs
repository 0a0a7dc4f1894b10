/// <summary>
/// A tile's state (the board's part; PetStateCollection only needs the type).
/// </summary>
public class TileBaseState
{
}
