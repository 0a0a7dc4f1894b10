/// <summary>
/// The GooglePlay rate prompt.
/// </summary>
public class RateMeGooglePlay : RateMeBase
{
}
