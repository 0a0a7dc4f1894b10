using System.Collections.Generic;

/// <summary>
/// Turns values into the text the server's forms take.
/// </summary>
public static class ConvertTool
{
	/// <summary>
	/// Joins the strings with commas: "a,b,c".
	/// </summary>
	public static string GetListStringToString(List<string> list)
	{
		return string.Join(",", list);
	}
}
