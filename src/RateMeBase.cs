/// <summary>
/// A rate-the-app prompt that a game config names.
/// </summary>
public abstract class RateMeBase
{
}
