// Stand-in for the localisation package: strings per language from
// Resources/Languages/<code>.json (key -> format string); a missing key reads as the key itself.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public enum LanguageCode { EN, ZH }

public static class Language
{
    static LanguageCode current = LanguageCode.EN;
    static Dictionary<string, string> strings;

    static Dictionary<string, string> Strings
    {
        get
        {
            if (strings != null) return strings;
            var asset = Resources.Load("Languages/" + current) as TextAsset;
            strings = asset == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            return strings;
        }
    }

    public static LanguageCode CurrentLanguage() { return current; }
    public static void SwitchLanguage(LanguageCode code) { current = code; strings = null; }
    public static string Get(string key) { return Strings.TryGetValue(key ?? "", out string s) ? s : key; }
    public static string Get<T>(string key, T arg) { return string.Format(Get(key), arg); }
    public static string Get(string key, params object[] args) { return string.Format(Get(key), args); }
}

/// <summary>The package's NGUI bridge: sets the label on its object to the string for key.</summary>
public class NGUILocalizeM2H : MonoBehaviour
{
    public string key = "";
    void Start() { Localize(); }
    public void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Language.Get(key);
    }
}

/// <summary>The package's UILabel localizer: ChangeLanguage re-reads the label's key.</summary>
public class NGUILocalizeUILabel : MonoBehaviour
{
    public string key = "";
    public void ChangeLanguage()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Language.Get(key);
    }
}
