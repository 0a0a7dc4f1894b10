using System.Collections.Generic;

/// <summary>
/// String helpers for server requests.
/// </summary>
public static class ConvertTool
{
	/// <summary>
	/// Joins the items with commas.
	/// </summary>
	public static string GetListStringToString(List<string> list)
	{
		return string.Join(",", list);
	}
}
