/// <summary>
/// The contents of Config/Time_Config: the waiting times. lifeRecoverSeconds is how long one life
/// takes to come back.
/// </summary>
public class TimeData
{
	public int lifeRecoverSeconds;
}
