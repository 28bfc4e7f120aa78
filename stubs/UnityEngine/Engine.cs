// A stand-in for the Unity engine: the player loop (lifecycle messages, physics, invokes, coroutines, GUI,
// deferred destroys, scene loads) and what the playing program needs to drive it and read back the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> persistent = new HashSet<GameObject>();
        internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();
        static int building;
        static int? pendingScene;
        internal static Scene activeScene;

        // The root that keeps prefab templates: inactive, never found, never unloaded.
        public static GameObject prefabRoot { get; private set; }

        public static void Reset()
        {
            objects.Clear(); persistent.Clear(); pendingAwake.Clear(); pendingStart.Clear(); invokes.Clear();
            routines.Clear(); pendingDestroy.Clear(); scenes.Clear(); overlaps.Clear(); GUI.labels.Clear(); Input.EndFrame();
            pendingScene = null; building = 0; Time.timeScale = 1; Time.scaledTime = 0; Application.quitRequested = false;
            prefabRoot = new GameObject("Prefabs");
            prefabRoot.SetActive(false);
            persistent.Add(prefabRoot);
        }

        public static void RegisterScene(string name, System.Action build) { scenes.Add((name, build)); }
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;
        internal static void RequestLoad(int index)
        {
            if (SceneName(index) == null) Debug.LogError($"Scene with build index {index} couldn't be loaded because it is not in the build settings");
            else pendingScene = index;
        }

        // Objects made inside Build get their Awake once all of them and their values are set.
        public static void Build(System.Action layout)
        {
            building++;
            try { layout(); }
            finally { building--; }
            if (building == 0)
            {
                var waiting = pendingAwake.ToList();
                pendingAwake.Clear();
                foreach (MonoBehaviour mb in waiting) Awaken(mb);
            }
        }

        public static void LoadSceneNow(int index)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent is null && !persistent.Contains(g)).ToList()) Destroy(go);
            FlushDestroys();
            activeScene = new Scene(index, SceneName(index));
            Build(scenes[index].build);
        }

        internal static void Awaken(GameObject go)
        {
            foreach (GameObject g in go.transform.Descendants(false).Where(g => g.activeInHierarchy).ToList())
                foreach (Component c in g.components.ToList()) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (c is not MonoBehaviour mb || mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (building > 0) { if (!pendingAwake.Contains(mb)) pendingAwake.Add(mb); return; }
            mb.awoken = true;
            pendingStart.Add(mb);
            Send(mb, "Awake");
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? worldPosition) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList()) Serializer.Copy((Component)pair.Key, (Component)pair.Value, map);
            clone.transform.SetParent(parent);
            if (worldPosition.HasValue) clone.transform.position = worldPosition.Value;
            Awaken(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            if (!source.activeSelf) clone.SetActive(false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Where(c => c is not Transform && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.Where(t => !t.destroyed))
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform);
            return clone;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is not null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void FlushDestroys()
        {
            var gone = new List<Object>();
            foreach (Object obj in pendingDestroy.Where(o => !o.destroyed))
            {
                if (obj is GameObject go)
                    foreach (GameObject g in go.transform.Descendants(false)) { gone.Add(g); gone.AddRange(g.components); }
                else gone.Add(obj);
            }
            pendingDestroy.Clear();
            foreach (MonoBehaviour mb in gone.OfType<MonoBehaviour>().Distinct().Where(m => m.awoken)) Send(mb, "OnDestroy");
            foreach (Object obj in gone)
            {
                obj.destroyed = true;
                if (obj is GameObject go)
                {
                    objects.Remove(go);
                    persistent.Remove(go);
                    if (go.transform.parent is not null && !go.transform.parent.gameObject.destroyed) go.transform.SetParent(null);
                }
                else if (obj is Component c) c.gameObject.components.Remove(c);
            }
            pendingStart.RemoveAll(m => m.destroyed);
        }

        internal static IEnumerable<T> Find<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>();

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return messages[(type, name)] = m;
        }

        internal static object Call(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo m = Message(target.GetType(), name);
            if (m == null) throw new MissingMethodException(target.GetType().Name, name);
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        // Sends a message to a behaviour if it has that method; an exception is logged and play goes on.
        internal static void Send(MonoBehaviour target, string name, params object[] args)
        {
            if (Message(target.GetType(), name) == null) return;
            try { Call(target, name, args); }
            catch (Exception e) { Debug.LogError($"{e.GetType().Name}: {e.Message} ({target.GetType().Name}.{name})"); }
        }

        static bool Running(MonoBehaviour mb) => mb && mb.started && mb.enabled && mb.gameObject.activeInHierarchy;
        static List<MonoBehaviour> Behaviours() => Find<MonoBehaviour>().Where(Running).ToList();

        /// <summary>
        /// A frame here sends Start, Update, due invokes, coroutine steps and OnGUI. Unlike Unity,
        /// it sends no FixedUpdate or LateUpdate, and it calls OnGUI once per frame, where Unity
        /// calls it once per GUI event, several times a frame.
        /// </summary>
        public static void Frame()
        {
            Time.scaledTime += Time.deltaTime;
            for (bool progress = true; progress;)
            {
                progress = false;
                foreach (MonoBehaviour mb in pendingStart.ToList())
                {
                    if (!mb || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    pendingStart.Remove(mb);
                    mb.started = true;
                    progress = true;
                    Send(mb, "Start");
                }
            }
            Physics();
            foreach (MonoBehaviour mb in Behaviours()) if (Running(mb)) Send(mb, "Update");
            foreach (var call in invokes.Where(i => i.due <= Time.scaledTime + 1e-6).ToList())
            {
                invokes.Remove(call);
                if (call.owner && call.owner.gameObject.activeInHierarchy) Send(call.owner, call.method);
            }
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && (!r.owner || !r.owner.gameObject.activeInHierarchy || !r.Step())) routines.Remove(r);
            GUI.labels.Clear();
            foreach (MonoBehaviour mb in Behaviours()) Send(mb, "OnGUI");
            FlushDestroys();
            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadSceneNow(index);
            }
            invokes.RemoveAll(i => !i.owner);
            Input.EndFrame();
        }

        /// <summary>
        /// Physics runs once per frame using the frame delta. Bodies only move by their velocity,
        /// with no gravity, drag or collision response. Any overlap between a collider on a
        /// Rigidbody2D object and another enabled collider sends OnTriggerEnter2D to both, whether
        /// or not either is a trigger. Unity instead steps at a fixed timestep, pulls dynamic
        /// bodies by gravity, sends trigger messages only when a collider is a trigger, and also
        /// sends stay, exit and collision messages.
        /// </summary>
        static void Physics()
        {
            foreach (Rigidbody2D rb in Find<Rigidbody2D>())
                rb.transform.position = rb.transform.position + (Vector3)rb.velocity * Time.deltaTime;
            var colliders = Find<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (Collider2D b in colliders)
                    if (a != b && !now.Contains((b, a)) && a.Overlaps(b)) now.Add((a, b));
            foreach (var (a, b) in now.Where(p => !overlaps.Contains(p) && !overlaps.Contains((p.Item2, p.Item1))).ToList())
            {
                foreach (MonoBehaviour mb in a.gameObject.components.OfType<MonoBehaviour>().Where(Running).ToList()) Send(mb, "OnTriggerEnter2D", b);
                foreach (MonoBehaviour mb in b.gameObject.components.OfType<MonoBehaviour>().Where(Running).ToList()) Send(mb, "OnTriggerEnter2D", a);
            }
            overlaps = now;
        }

        internal sealed class Routine
        {
            internal readonly MonoBehaviour owner;
            internal string method; // set when started by name, for StopCoroutine(name)
            readonly Stack<IEnumerator> frames = new Stack<IEnumerator>();
            internal Routine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; frames.Push(routine); }

            // Runs until the next plain yield; false once the routine is over (or has thrown).
            internal bool Step()
            {
                try
                {
                    while (frames.Count > 0)
                    {
                        IEnumerator top = frames.Peek();
                        if (!top.MoveNext()) { frames.Pop(); continue; }
                        // Only a nested IEnumerator changes how a routine proceeds. Any other
                        // yielded value, including a yield instruction that is not an IEnumerator,
                        // resumes it next frame, whereas Unity honours timed waits such as
                        // WaitForSeconds.
                        if (top.Current is IEnumerator inner) { frames.Push(inner); continue; }
                        return true;
                    }
                }
                catch (Exception e) { Debug.LogError($"{e.GetType().Name}: {e.Message} (coroutine of {owner.GetType().Name})"); }
                return false;
            }
        }

        static string Path(GameObject go) => go.transform.parent is null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
        static string Num(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

        // What the screen shows: visible sprites and images, enabled texts, and the last frame's GUI labels.
        public static List<string> Show()
        {
            var lines = new List<string>();
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy))
                foreach (Component c in go.components)
                {
                    if (c is SpriteRenderer sr && sr.enabled)
                    {
                        Vector3 p = go.transform.position, s = go.transform.lossyScale;
                        lines.Add($"sprite {Path(go)} at ({Num(p.x)}, {Num(p.y)}) size ({Num(sr.size.x * s.x)}, {Num(sr.size.y * s.y)}) colour ({Num(sr.color.r)}, {Num(sr.color.g)}, {Num(sr.color.b)}, {Num(sr.color.a)})");
                    }
                    else if (c is UI.Image image && image.enabled)
                        lines.Add($"image {Path(go)} colour ({Num(image.color.r)}, {Num(image.color.g)}, {Num(image.color.b)}, {Num(image.color.a)})");
                    else if (c is TMPro.TMP_Text text && text.enabled && !string.IsNullOrEmpty(text.text))
                        lines.Add($"text {Path(go)}: {text.text.Replace("\n", " | ")}");
                }
            lines.AddRange(GUI.labels.Select(l => "label: " + l));
            return lines;
        }

        // A UI button's click: the public method of a component on the active object of that name.
        public static bool Press(string objectName, string method, string argument)
        {
            GameObject go = objects.FirstOrDefault(g => g.activeInHierarchy && g.name == objectName);
            if (go == null) { Console.WriteLine($"no active object named {objectName}"); return false; }
            foreach (Component c in go.components.ToList())
            {
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (argument == null ? 0 : 1)
                        && (argument == null || x.GetParameters()[0].ParameterType == (int.TryParse(argument, out _) ? typeof(int) : typeof(string))));
                if (m == null) continue;
                object[] args = argument == null ? null : new object[] { int.TryParse(argument, out int n) ? n : argument };
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { Debug.LogError($"{e.InnerException.GetType().Name}: {e.InnerException.Message} ({c.GetType().Name}.{method})"); }
                return true;
            }
            Console.WriteLine($"{objectName} has no public method {method}");
            return false;
        }
    }
}
