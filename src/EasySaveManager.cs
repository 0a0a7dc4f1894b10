/*
 * Keeps key-value saves as JSON object files, one per file name, in a folder for the device or a
 * folder per account. Every public call goes through FilePath to pick the file and ReadFile to
 * parse it whole. A save rewrites the whole file with one key changed, and a load rereads it, so
 * nothing is cached between calls. Lists and dictionaries come back as strings, whatever their
 * values were when saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UniShare.Json;

/// <summary>
/// Saves strings, ints, string lists and string dictionaries under a file name and a key, in two
/// stores: a common one for the device and one per account. Each file is a JSON object under
/// persistentDataPath/EasySave (common) or persistentDataPath/EasySave/&lt;account&gt;.
/// The value comes first in every Save call.
/// </summary>
public static class EasySaveManager
{
	/// <summary>
	/// A null account selects the common store, whose files sit in the EasySave folder itself,
	/// beside the account folders. For account "a" and file "PlayerInfo" the path ends
	/// EasySave/a/PlayerInfo.txt.
	/// </summary>
	private static string FilePath(string account, string file)
	{
		string dir = Path.Combine(Application.persistentDataPath, "EasySave");
		if(account != null){
			dir = Path.Combine(dir, account);
		}
		return Path.Combine(dir, file + ".txt");
	}

	private static Dictionary<string, object> ReadFile(string path)
	{
		// A missing file reads as empty, so the first Save to a file creates it.
		if(!File.Exists(path)){
			return new Dictionary<string, object>();
		}
		return JsonReader.Deserialize<Dictionary<string, object>>(File.ReadAllText(path));
	}

	/// <summary>
	/// Read, change, write: other keys of the file are kept, and an existing key's value is
	/// replaced.
	/// </summary>
	private static void Save(object value, string account, string file, string key)
	{
		string path = FilePath(account, file);
		Dictionary<string, object> data = ReadFile(path);
		data[key] = value;
		// File.WriteAllText needs the folder to exist; CreateDirectory does nothing when it
		// already does.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonWriter.Serialize(data));
	}

	private static object Load(string account, string file, string key)
	{
		object value;
		// TryGetValue leaves value null for a missing key, which the typed loaders turn into null,
		// 0 or an empty collection.
		ReadFile(FilePath(account, file)).TryGetValue(key, out value);
		return value;
	}

	private static bool Exists(string account, string file, string key)
	{
		// A key saved with a null value still counts as present.
		return ReadFile(FilePath(account, file)).ContainsKey(key);
	}

	private static List<string> ToList(object value)
	{
		List<string> list = new List<string>();
		// Only a value read back as an object array yields entries; anything else, a missing key
		// included, gives an empty list. Null items stay null.
		object[] items = value as object[];
		if(items != null){
			foreach(object item in items){
				list.Add(item == null ? null : item.ToString());
			}
		}
		return list;
	}

	/// <summary>
	/// A missing entry reads as an empty dictionary.
	/// </summary>
	private static Dictionary<string, string> ToDic(object value)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		Dictionary<string, object> items = value as Dictionary<string, object>;
		if(items != null){
			foreach(KeyValuePair<string, object> kv in items){
				dic[kv.Key] = kv.Value == null ? null : kv.Value.ToString();
			}
		}
		return dic;
	}

	#region common store
	public static bool IsCommonInfoExist(string file, string key){ return Exists(null, file, key); }
	public static string LoadCommonString(string file, string key){ object v = Load(null, file, key); return v == null ? null : v.ToString(); }
	public static void SaveCommonString(string value, string file, string key){ Save(value, null, file, key); }
	public static List<string> LoadCommonStringList(string file, string key){ return ToList(Load(null, file, key)); }
	public static void SaveCommonStringList(List<string> value, string file, string key){ Save(value, null, file, key); }
	public static Dictionary<string, string> LoadCommonDic(string file, string key){ return ToDic(Load(null, file, key)); }
	public static void SaveCommomDic(Dictionary<string, string> value, string file, string key){ Save(value, null, file, key); }
	#endregion

	#region account store
	public static bool IsInfoExist(string account, string file, string key){ return Exists(account, file, key); }
	public static string LoadString(string account, string file, string key){ object v = Load(account, file, key); return v == null ? null : v.ToString(); }
	public static void SaveString(string value, string account, string file, string key){ Save(value, account, file, key); }
	public static int LoadInt(string account, string file, string key){ object v = Load(account, file, key); return v == null ? 0 : System.Convert.ToInt32(v); }
	public static void SaveInt(int value, string account, string file, string key){ Save(value, account, file, key); }
	public static Dictionary<string, string> LoadDic(string account, string file, string key){ return ToDic(Load(account, file, key)); }
	public static void SaveDic(Dictionary<string, string> value, string account, string file, string key){ Save(value, account, file, key); }

	/// <summary>
	/// Removes everything saved for the account.
	/// </summary>
	public static void DeleteAccount(string account)
	{
		// "any" only builds a path whose folder is the account's; with a null account that folder
		// is EasySave itself, holding every store.
		string dir = Path.GetDirectoryName(FilePath(account, "any"));
		if(Directory.Exists(dir)){
			Directory.Delete(dir, true);
		}
	}
	/// <summary>
	/// Makes a copy of everything saved for one account the other's, replacing what it had.
	/// </summary>
	public static void CopyAccount(string from, string to)
	{
		// The target is cleared first, so its files that the source lacks do not survive. When
		// from equals to, the source is gone before copying.
		DeleteAccount(to);
		string source = Path.GetDirectoryName(FilePath(from, "any"));
		string target = Path.GetDirectoryName(FilePath(to, "any"));
		Directory.CreateDirectory(target);
		if(Directory.Exists(source)){
			foreach(string file in Directory.GetFiles(source)){
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
			}
		}
	}
	#endregion
}
