/// <summary>
/// The Android local notification back end.
/// </summary>
public class AndroidNotify : NotifyBase
{
}
