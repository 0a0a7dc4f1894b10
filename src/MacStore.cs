/// <summary>
/// The Mac store a game config can name.
/// </summary>
public class MacStore : StoreBase
{
}
