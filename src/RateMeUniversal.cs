/// <summary>
/// The Universal rate prompt.
/// </summary>
public class RateMeUniversal : RateMeBase
{
}
