/// <summary>
/// The contents of Config/Time_Config. No timing value is read from it yet.
/// </summary>
public class TimeData
{
}
