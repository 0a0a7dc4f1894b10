/// <summary>
/// An app store that a game config names for purchases.
/// </summary>
public abstract class StoreBase
{
}
