/// <summary>
/// The Unibill store a game config can name.
/// </summary>
public class UnibillStore : StoreBase
{
}
