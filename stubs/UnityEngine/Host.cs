// Stand-in for Unity's player loop: scenes built by registered builders, the lifecycle messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationPause), coroutines, cloning
// for Instantiate and the end-of-frame destroy queue. The host program drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 1f / 30f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string CurrentScene { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static TextWriter Output = Console.Out;

        static string dataPath;
        public static string DataPath
        {
            get
            {
                if (dataPath == null) DataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? "data";
                return dataPath;
            }
            set { dataPath = Path.GetFullPath(value); Directory.CreateDirectory(dataPath); PlayerPrefs.Reload(); }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        /// <summary>While set, new objects are assets (prefabs): not in the scene, never awoken.</summary>
        public static bool BuildingAssets;
        static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        static string pendingScene;
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static void Print(string line) { Output.WriteLine(line); }

        internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed).ToList(); }

        /// <summary>Drops every object and coroutine, as a fresh start of the program does.</summary>
        public static void Reset()
        {
            foreach (var go in Live().Where(g => g.transform.parent == null)) DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            pendingScene = null;
            pendingLoads.Clear();
            CurrentScene = null;
            QuitRequested = false;
            Time.time = 0;
            Random.InitState(Random.Seed);
        }

        /// <summary>Replaces the scene now: objects not kept are destroyed, then the builder runs.</summary>
        public static void LoadScene(string name)
        {
            if (!Scenes.ContainsKey(name)) throw new ArgumentException("no scene named " + name);
            foreach (var go in Live().Where(g => g.transform.parent == null && !g.keptOnLoad)) DestroyNow(go);
            CurrentScene = name;
            building = true;
            try { Scenes[name](); }
            finally { building = false; }
            foreach (var go in Live().Where(g => g.transform.parent == null)) Refresh(go, new HashSet<MonoBehaviour>());
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>One frame: Start, Update, coroutines, end of frame, destroys and a pending scene load.</summary>
        public static void Frame()
        {
            // Time advances by a fixed 1/30 second each frame whatever the real elapsed time,
            // whereas Unity's time follows the clock.
            Time.time += FrameStep;
            StartNew();
            foreach (var b in Behaviours().ToList())
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "Update");
            }
            RunCoroutines(false);
            RunCoroutines(true);
            keysUp.Clear();
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in queue) DestroyNow(o);
            }
            // Unity loads a scene in the background over several frames. Here, each pending load
            // that allows activation is marked done and becomes the pending scene at the end of
            // the same frame it was allowed in.
            foreach (var op in pendingLoads.Where(op => op.allowSceneActivation).ToList())
            {
                pendingLoads.Remove(op);
                op.isDone = true;
                pendingScene = op.scene;
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
                StartNew();
            }
        }

        /// <summary>Start for each active behaviour that has not started; a loaded scene's run before the next input.</summary>
        static void StartNew()
        {
            foreach (var b in Behaviours().Where(b => !b.started).ToList())
            {
                if (!b.destroyed && b.isActiveAndEnabled && !b.started) { b.started = true; Send(b, "Start"); }
            }
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds && !QuitRequested; t += FrameStep) Frame();
        }

        public static void KeyUp(KeyCode key) { keysUp.Add(key); }

        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Behaviours().ToList()) Send(b, "OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components).OfType<MonoBehaviour>();
        }

        internal static HashSet<MonoBehaviour> ActiveBehaviours(GameObject go)
        {
            return new HashSet<MonoBehaviour>(go.transform.Walk().SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().Where(b => b.onEnabled));
        }

        /// <summary>After a change of activity: Awake and OnEnable for what became active, OnDisable for the rest.</summary>
        internal static void Refresh(GameObject go, HashSet<MonoBehaviour> before)
        {
            if (building || go.isAsset) return;
            foreach (var b in go.transform.Walk().SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().ToList())
            {
                if (b.destroyed) continue;
                bool active = b.gameObject.activeInHierarchy;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                bool on = active && b.enabled;
                if (on && !b.onEnabled)
                {
                    b.onEnabled = true;
                    Send(b, "OnEnable");
                }
                else if (!on && b.onEnabled)
                {
                    b.onEnabled = false;
                    Send(b, "OnDisable");
                    if (!b.gameObject.activeInHierarchy) StopCoroutines(b);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                var all = go.transform.Walk().ToList();
                foreach (var b in all.SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().ToList())
                {
                    DestroyComponent(b);
                }
                foreach (var t in all)
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || b.destroyed) return;
            if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
            if (b.awoken) Send(b, "OnDestroy");
            StopCoroutines(b);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(object target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                var result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Coroutines

        internal class CoroutineState
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waiting;
            public float resumeAt;
            public Coroutine handle;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var state = new CoroutineState { owner = owner, handle = new Coroutine() };
            state.stack.Push(routine);
            coroutines.Add(state);
            Step(state);
            return state.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner))) c.handle.stopped = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.handle.done || c.handle.stopped) continue;
                if (endOfFrame != c.waiting is WaitForEndOfFrame) continue;
                if (c.waiting is WaitForSeconds && Time.time < c.resumeAt) continue;
                if (c.waiting is Coroutine nested && !(nested.done || nested.stopped)) continue;
                if (c.waiting is WWW www && !www.isDone) continue;
                if (c.waiting is AsyncOperation op && !op.isDone) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.handle.done || c.handle.stopped);
        }

        static void Step(CoroutineState c)
        {
            while (c.stack.Count > 0)
            {
                if (c.handle.stopped || c.owner.destroyed) { c.handle.stopped = true; return; }
                bool moved;
                try { moved = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.handle.done = true; return; }
                if (!moved) { c.stack.Pop(); continue; }
                var current = c.stack.Peek().Current;
                if (current is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.waiting = current;
                // The half-frame margin covers float drift in Time.time, which grows by 1/30 each
                // frame. A wait can therefore resume up to half a frame short of its full time,
                // whereas Unity waits the whole time.
                if (current is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds - FrameStep / 2;
                return;
            }
            c.handle.done = true;
        }

        // Instantiate: a deep copy of the tree, serialized fields copied, references inside the tree remapped.

        internal static Object Clone(Object original, Transform parent)
        {
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var wasBuilding = building;
            building = true;
            GameObject copy;
            try { copy = CopyTree(sourceGo, map); }
            finally { building = wasBuilding; }
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            foreach (var pair in map.Where(p => p.Key is Transform))
            {
                var s = (Transform)pair.Key;
                var d = (Transform)pair.Value;
                d.localPosition = s.localPosition;
                d.localRotation = s.localRotation;
                d.localScale = s.localScale;
                if (s is RectTransform sr && d is RectTransform dr)
                {
                    dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.offsetMin = sr.offsetMin;
                    dr.offsetMax = sr.offsetMax; dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot;
                }
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (!building) Refresh(copy, new HashSet<MonoBehaviour>());
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.gameObject = copy;
                copy.components.Add(d);
                map[c] = d;
                if (c is Behaviour sb && !sb.enabled) ((Behaviour)d).enabled = false;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked NonSerialized are copied too, unlike Unity's
                    // Instantiate, which skips them.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
                }
            }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, Remap(f.GetValue(source), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            // An event keeps only the listeners the scene set, and code adds none before the copy.
            if (value is Events.UnityEvent) return Activator.CreateInstance(value.GetType());
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            // Any other value, such as a dictionary or an instance of a plain serializable class,
            // is shared by reference between the original and the copy. Unity's Instantiate
            // instead gives the copy its own copy of serializable classes and does not carry
            // dictionaries over.
            return value;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal bool done, stopped;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;

        public bool isDone { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}
