using UnityEngine;
using System.IO;

/// <summary>
/// Reads text files shipped under Resources and reads and writes plain text files.
/// </summary>
public static class SaveLoadManager
{
	/// <summary>
	/// Writes data to path, making its folder; with overwrite false an existing file is kept.
	/// </summary>
	public static void SaveString(string data, string path, bool overwrite)
	{
		if(!overwrite && File.Exists(path)){
			return;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, data);
	}

	public static bool Exists(string path)
	{
		return File.Exists(path);
	}

	/// <summary>
	/// The text of a Resources text asset, named without its extension; null when there is none.
	/// </summary>
	public static string GetResourcesString(string resourcePath)
	{
		TextAsset ta = Resources.Load(resourcePath) as TextAsset;
		return ta == null ? null : ta.text;
	}

	public static void SaveResourcesString(string data, string fullPath)
	{
		SaveString(data, fullPath, true);
	}
}
