/// <summary>
/// Reads enum values from parsed JSON.
/// </summary>
public static class EnumUtil
{
	/// <summary>
	/// The member named by value's text; an unknown name throws.
	/// </summary>
	public static T ParseEnum<T>(object value)
	{
		return (T)System.Enum.Parse(typeof(T), value.ToString());
	}
}
