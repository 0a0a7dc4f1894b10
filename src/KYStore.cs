/// <summary>
/// The KY store a game config can name.
/// </summary>
public class KYStore : StoreBase
{
}
