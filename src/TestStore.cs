/// <summary>
/// The test store a game config can name.
/// </summary>
public class TestStore : StoreBase
{
}
