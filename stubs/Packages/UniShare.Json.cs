// Stand-in for the UniShare.Json package (JsonFx style), handed on to Newtonsoft.Json: an untyped
// read gives Dictionary<string,object> for objects and object[] for arrays; a typed read maps
// public fields by name; Serialize writes public fields.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UniShare.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string json)
        {
            JToken token = JToken.Parse(json);
            if (typeof(T) == typeof(object) || typeof(T) == typeof(Dictionary<string, object>) || typeof(T) == typeof(object[]))
                return (T)Plain(token);
            return token.ToObject<T>(JsonSerializer.Create(JsonWriter.Settings));
        }

        static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a: return a.Select(Plain).ToArray();
                case JValue v: return v.Value is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : v.Value;
                default: return null;
            }
        }
    }

    public static class JsonWriter
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };
        public static string Serialize(object value) { return JsonConvert.SerializeObject(value, Settings); }
    }
}
