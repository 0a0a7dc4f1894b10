/// <summary>
/// The UU store a game config can name.
/// </summary>
public class UUStore : StoreBase
{
}
