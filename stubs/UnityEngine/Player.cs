// Stand-in for the Unity player loop: the scene's objects, the MonoBehaviour lifecycle (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, SendMessage by
// name, Object.Instantiate, deferred Destroy and Application.LoadLevel. It runs a fixed step of
// 1/60 s a frame; the host or a test drives it with Step/Run. Scenes are built by the game's own
// start code, which Boot receives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;
    }

    public static class Player
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        static readonly List<Func<bool>> pollers = new List<Func<bool>>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static Action<string> sceneBuilder;
        static string pendingScene;

        /// <summary>Every error and exception logged since Boot, for the host and the tests.</summary>
        public static readonly List<string> Errors = new List<string>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }

        /// <summary>Starts a fresh player: an empty scene, time 0, then the first scene built by
        /// the game's start code.</summary>
        public static void Boot(Action<string> buildScene, string firstScene)
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); timers.Clear(); pollers.Clear(); destroyQueue.Clear();
            Errors.Clear();
            Time.Reset();
            Application.hasQuit = false;
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            sceneBuilder = buildScene;
            pendingScene = null;
            BuildScene(firstScene);
        }

        public static string LoadedScene { get { return Application.loadedLevelName; } }

        internal static void RequestScene(string name) { pendingScene = name; }

        static void BuildScene(string name)
        {
            Application.loadedLevelName = name;
            sceneBuilder?.Invoke(name);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update");
            RunTimers();
            RunPollers();
            RunInvokes();
            RunRoutines();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "LateUpdate");
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
                BuildScene(name);
            }
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToArray(); }
        public static GameObject[] RootObjects() { return SceneObjects().Where(o => o.transform.parent == null).ToArray(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (go.isAsset) return;
            if (now)
            {
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
                foreach (Transform child in go.transform.children.ToArray())
                    if (child.gameObject.activeSelf && go.activeInHierarchy) ActiveChanged(child.gameObject, true);
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
                        StopRoutines(mb, r => true);
                    }
                foreach (Transform child in go.transform.children.ToArray())
                    if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, false);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (!mb.gameObject.activeInHierarchy || mb.gameObject.isAsset) return;
            if (!mb.awoken) { Wake(mb); return; }
            Call(mb, value ? "OnEnable" : "OnDisable");
        }

        /// <summary>A prefab asset parented into the scene (or the reverse) changes state with it.</summary>
        internal static void MoveToAssetState(GameObject go, bool asset)
        {
            go.isAsset = asset;
            if (!asset)
            {
                if (!objects.Contains(go)) objects.Add(go);
                foreach (Component c in go.components) if (c is MonoBehaviour mb && !behaviours.Contains(mb)) behaviours.Add(mb);
            }
            foreach (Transform child in go.transform.children) MoveToAssetState(child.gameObject, asset);
        }

        static void RunStarts()
        {
            while (true)
            {
                var pending = behaviours.Where(b => !b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed).ToArray();
                if (pending.Length == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || mb.destroyed) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartRoutine(mb, routine, "Start");
                }
            }
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            // Destroying a Transform does nothing in this stub and logs nothing, whereas Unity
            // refuses it with an error message.
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) Forget(mb);
                    c.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.isActiveAndEnabled && mb.awoken) Call(mb, "OnDisable");
                    Forget(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!(o is Transform)) o.destroyed = true;
        }

        static void Forget(MonoBehaviour mb)
        {
            if (mb.awoken) Call(mb, "OnDestroy");
            StopRoutines(mb, r => true);
            CancelInvokes(mb, null);
            behaviours.Remove(mb);
        }

        // ---- reflection calls --------------------------------------------------------------

        static MethodInfo Find(Type type, string name, object value)
        {
            string key = type.FullName + "." + name + "/" + (value == null ? "" : value.GetType().FullName);
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null && Accepts(m.GetParameters()[0].ParameterType, value))
                     ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && value == null)
                     ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
                     ?? candidates.FirstOrDefault();
            }
            methodCache[key] = found;
            return found;
        }

        static bool Accepts(Type p, object value)
        {
            if (p.IsInstanceOfType(value)) return true;
            if (p.IsEnum && (value is int || value.GetType().IsEnum)) return true;
            return p.IsPrimitive && value.GetType().IsPrimitive;
        }

        static object Arg(Type p, object value)
        {
            if (value == null) return p.IsValueType ? Activator.CreateInstance(p) : null;
            if (p.IsInstanceOfType(value)) return value;
            if (p.IsEnum) return Enum.ToObject(p, Convert.ToInt32(value));
            return Convert.ChangeType(value, p);
        }

        static object Call(MonoBehaviour mb, string name) { return InvokeByName(mb, name, null); }

        internal static object InvokeByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name, value);
            if (m == null) return null;
            return Invoke(mb, m, value);
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object value, bool message)
        {
            MethodInfo m = Find(mb.GetType(), name, value);
            if (m == null) return false;
            if (Invoke(mb, m, value) is IEnumerator routine) StartRoutine(mb, routine, name);
            return true;
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
        {
            try
            {
                var ps = m.GetParameters();
                return m.Invoke(mb, ps.Length == 0 ? null : new[] { Arg(ps[0].ParameterType, value) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---- coroutines, Invoke, timers ---------------------------------------------------

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var r = new Coroutine { owner = owner, root = routine, method = method };
            r.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                r.done = true;
                return r;
            }
            Advance(r);
            if (!r.done) routines.Add(r);
            return r;
        }

        static void Advance(Coroutine r)
        {
            while (!r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); r.done = true; return; }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) r.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y;
                r.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine r)
        {
            object w = r.wait;
            if (w is WaitForSeconds) return Time.time >= r.resumeAt - 1e-5f;
            if (w is Coroutine c) return c.done;
            if (w is WWW www) return www.isDone;
            // WaitForEndOfFrame, WaitForFixedUpdate and any other yielded value resume on the next
            // frame's routine pass here. Unity resumes WaitForEndOfFrame at the end of the same
            // frame, after rendering, and WaitForFixedUpdate after the physics step.
            return Time.frameCount > r.yieldFrame;
        }

        static void RunRoutines()
        {
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { r.done = true; continue; }
                if (Ready(r)) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine r in routines.Where(r => r.owner == owner && match(r))) r.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at - 1e-5f || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method);
            }
        }

        /// <summary>Runs an action once the given game time has passed.</summary>
        public static void After(float delay, Action action) { timers.Add(new KeyValuePair<float, Action>(Time.time + delay, action)); }

        /// <summary>Calls the poll once a frame, after Update, until it answers true.</summary>
        public static void Poll(Func<bool> poll) { pollers.Add(poll); }

        static void RunPollers()
        {
            foreach (var poll in pollers.ToArray())
            {
                bool done;
                try { done = poll(); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) pollers.Remove(poll);
            }
        }

        static void RunTimers()
        {
            foreach (var t in timers.ToArray())
                if (Time.time >= t.Key - 1e-5f) { timers.Remove(t); t.Value(); }
        }

        // ---- Instantiate -------------------------------------------------------------------

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a Component comes back as the same object,
            // not a copy; Unity's Instantiate makes a new copy, for example of a Material.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, (Component)pair.Value, map);
            MoveToAssetState(copy, false);
            if (copy.activeInHierarchy) ActiveChanged(copy, true);
            return original is Component ? map[original] : copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) { parent.children.Add(copy.transform); SetParentRaw(copy.transform, parent); }
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var added = (Component)Activator.CreateInstance(c.GetType(), true);
                    added.Attach(copy);
                    copy.components.Add(added);
                    map[c] = added;
                }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static readonly FieldInfo parentField = typeof(Transform).GetField("parentT", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static void SetParentRaw(Transform t, Transform parent) { parentField.SetValue(t, parent); }
    }
}
