/// <summary>
/// The YY store a game config can name.
/// </summary>
public class YYStore : StoreBase
{
}
