/// <summary>
/// An ad network that a game config slot (interstitial, banner, app wall, video, offer wall) uses.
/// </summary>
public abstract class AdvBase
{
}
