// Stand-in for the Unity runtime services the game calls: Time, Application, Debug, PlayerPrefs,
// Resources (text assets and prefab files from src/Resources, blank placeholders otherwise),
// yield instructions, WWW over real HTTP, SystemInfo and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { time = deltaTime = 0f; frameCount = 0; }
        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        static string data;
        /// <summary>The game's src/ folder, named by the game assembly's UnityDataPath metadata.</summary>
        public static string dataPath
        {
            get
            {
                if (data != null) return data;
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var m in asm.GetCustomAttributes<AssemblyMetadataAttribute>())
                        if (m.Key == "UnityDataPath") return data = m.Value;
                // Unity's dataPath is read-only; here it can be set, and with no UnityDataPath
                // metadata it falls back to the working directory.
                return data = Directory.GetCurrentDirectory();
            }
            set { data = value; }
        }
        static string persistent;
        /// <summary>Where PlayerPrefs and save files go; the host and each test choose it.</summary>
        public static string persistentDataPath
        {
            get { return persistent ?? (persistent = Path.Combine(Path.GetTempPath(), "unity-player")); }
            set { persistent = value; Directory.CreateDirectory(value); }
        }
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs it; Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void LoadLevel(string name) { Player.RequestScene(name); }
        /// <summary>Set once the game has asked to quit; the host then ends.</summary>
        public static bool hasQuit { get; internal set; }
        public static void Quit()
        {
            // Unity ends the player on Quit; here only hasQuit is set and OnApplicationQuit is
            // broadcast, and frames go on until the host stops.
            hasQuit = true;
            foreach (GameObject go in Player.RootObjects())
                go.BroadcastMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; null keeps them quiet. Errors are kept in Player.Errors.</summary>
        public static TextWriter Output;
        public static void Log(object message) { Output?.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Output?.WriteLine("warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Player.Errors.Add(message + ""); Output?.WriteLine("error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { LogError(e.ToString()); }
    }

    /// <summary>PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, object>();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        /// <summary>
        /// Every set writes the file at once, whereas Unity keeps changes in memory until Save or
        /// quitting.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        /// <summary>
        /// A key stored as a non-numeric string makes Convert.ToInt32 throw here, and GetString
        /// turns a stored number into its text; Unity returns the fallback when the stored type
        /// differs.
        /// </summary>
        public static int GetInt(string key, int fallback) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : fallback; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string fallback) { return Values.TryGetValue(key, out object v) ? v + "" : fallback; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int w, int h) { width = w; height = h; }
    }
    public class Material : Object
    {
        public Texture mainTexture;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
    }
    /// <summary>Particles are not simulated; the type exists for the game's lookups.</summary>
    public class ParticleSystem : Component { }
    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        internal static void ClearCache() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>A text asset from Resources/&lt;path&gt;.json|.txt, a prefab from
        /// Resources/&lt;path&gt;.prefab, else an object carrying the component named like the
        /// path's last part, else a blank placeholder (missing art is blank).</summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out Object hit)) return hit;
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            Object found = null;
            if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
            {
                string text = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null && type.IsAssignableFrom(typeof(TextAsset))) found = new TextAsset { name = name, text = File.ReadAllText(text) };
                else if (typeof(Texture).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type))
                    found = Blank(type, name);
            }
            if (found == null && (type == typeof(Object) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject prefab;
                if (File.Exists(file + ".prefab")) prefab = Serialization.BuildPrefab(name, JObject.Parse(File.ReadAllText(file + ".prefab")));
                else
                {
                    // With no prefab file a new GameObject is made anyway, so a GameObject or
                    // Object request never gives null here; Unity returns null for a path with no
                    // asset.
                    prefab = new GameObject(name, true);
                    Type component = Serialization.FindType(name);
                    if (component != null) prefab.AddComponent(component);
                    Serialization.FillPlaceholders(prefab);
                }
                found = typeof(Component).IsAssignableFrom(type) ? (Object)prefab.GetComponent(type) : prefab;
            }
            cache[key] = found;
            return found;
        }

        /// <summary>
        /// Unity gives null for missing art; this stub returns a fresh blank object of the asked
        /// type, answering a Texture request with a 1x1 Texture2D.
        /// </summary>
        static Object Blank(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
            o.name = name;
            return o;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string key, string value) { fields.Add(new KeyValuePair<string, string>(key, value)); }
        public void AddField(string key, int value) { AddField(key, value.ToString()); }
    }

    /// <summary>WWW over real HTTP: the request runs in the background; the first isDone waits for
    /// the answer (or an error, at most the client's timeout), because the stand-in's frames run
    /// faster than real time and a game-time timeout would give up before any answer.</summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task<string> request;
        public string url { get; private set; }
        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = form == null ? client.GetStringAsync(url) : Post(url, form);
        }
        static async System.Threading.Tasks.Task<string> Post(string url, WWWForm form)
        {
            var answer = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
            answer.EnsureSuccessStatusCode();
            return await answer.Content.ReadAsStringAsync();
        }
        readonly int startFrame = Time.frameCount;
        /// <summary>As in the engine, never done in the frame that sent it; from the next frame on
        /// it waits for the answer.</summary>
        public bool isDone { get { if (Time.frameCount <= startFrame) return false; ((IAsyncResult)request).AsyncWaitHandle.WaitOne(); return true; } }
        public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
        public string error { get { return request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "timeout" : null; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// Always a new blank 1x1 texture, whatever was downloaded; Unity decodes the response
        /// image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(); } }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id for this machine, as a phone's device id would be.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }
    public class Renderer : Component
    {
        [SerializeField] bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        /// <summary>
        /// A plain field shared by whoever reads it; Unity's material getter hands out a
        /// per-renderer copy on first use.
        /// </summary>
        public Material material = new Material();
    }
    public class Camera : Behaviour
    {
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
        public float depth;
        /// <summary>An orthographic view of a 640x960 screen: half the screen's height spans
        /// orthographicSize world units, looking along the camera's forward.</summary>
        public float orthographicSize = 5f;
        public int pixelWidth { get { return 640; } }
        public int pixelHeight { get { return 960; } }
        float Unit { get { return orthographicSize * 2f / pixelHeight; } }
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(transform.position + transform.right * ((p.x - pixelWidth / 2f) * Unit) + transform.up * ((p.y - pixelHeight / 2f) * Unit), transform.forward);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(l.x / Unit + pixelWidth / 2f, l.y / Unit + pixelHeight / 2f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Camera rotation is ignored and p.z becomes the world z; Unity treats p.z as the
            // distance in front of the camera.
            return new Vector3(c.x + (p.x - 320f) * Unit, c.y + (p.y - 480f) * Unit, p.z);
        }
    }
}
