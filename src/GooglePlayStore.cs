/// <summary>
/// The GooglePlay store a game config can name.
/// </summary>
public class GooglePlayStore : StoreBase
{
}
