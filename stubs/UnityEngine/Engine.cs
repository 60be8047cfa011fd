// Stand-in for Unity's engine: the player loop a host drives, scenes, messages, coroutines and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool quitRequested;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> pending = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string name, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(GameObject a, GameObject b, bool trigger)> contacts = new List<(GameObject, GameObject, bool)>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string next;
        internal static bool building;
        static int frame;
        static double acc;
        const double Eps = 1e-5;

        public static void AddScene(string name, Action build) => builders[name] = build;
        public static GameObject Prefab(string name) => new GameObject(name, true);
        public static List<GameObject> Roots() => roots.ToList();

        public static void RunFrame(float seconds)
        {
            frame++;
            Input.Next();
            Time.real += seconds;
            float dt = seconds * Time.timeScale;
            Starts();
            for (acc += dt; acc >= Time.fixedDeltaTime - Eps; acc -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                // Bodies move by velocity alone here, with no gravity and no collision response,
                // unlike Unity's 2D physics.
                foreach (var rb in Comps().OfType<Rigidbody2D>()) rb.transform.position += (Vector3)(rb.velocity * Time.fixedDeltaTime);
                foreach (var c in contacts.ToArray()) Contact(c, "Stay");
            }
            Time.now += dt;
            // smoothDeltaTime is just this frame's scaled time here, unlike Unity, which smooths
            // it over recent frames.
            Time.deltaTime = Time.smoothDeltaTime = dt;
            Starts();
            Each("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame != frame && (c.wait == null || c.wait.done) && (c.real ? Time.real : Time.now) >= c.until - Eps) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
                if (Time.now >= i.at - Eps && invokes.Remove(i)) Send(i.owner, i.name);
            Each("LateUpdate");
            if (next != null)
            {
                var n = next;
                next = null;
                Load(n);
            }
        }

        public static void Reset()
        {
            foreach (var g in roots.SelectMany(r => Walk(r, true)).ToList())
            {
                g.destroyed = true;
                g.comps.ForEach(c => c.destroyed = true);
            }
            roots.Clear(); pending.Clear(); coroutines.Clear(); invokes.Clear(); contacts.Clear();
            SceneManager.Clear();
            next = null; building = false; acc = 0;
            Time.now = Time.real = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Time.deltaTime = Time.smoothDeltaTime = 0;
            Input.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Social.Clear();
            PlayerPrefs.Reload();
            quitRequested = false;
        }

        /// <summary>
        /// Contacts begin and end only through Touch and Leave in this stub, never from overlapping
        /// colliders as in Unity.
        /// </summary>
        public static void Touch(GameObject a, GameObject b)
        {
            var c = (a, b, Trigger(a) || Trigger(b));
            contacts.Add(c);
            Contact(c, "Enter");
        }

        public static void Leave(GameObject a, GameObject b)
        {
            int i = contacts.FindIndex(c => c.a == a && c.b == b || c.a == b && c.b == a);
            if (i < 0) return;
            var k = contacts[i];
            contacts.RemoveAt(i);
            Contact(k, "Exit");
        }

        static bool Trigger(GameObject g)
        {
            var c = g.GetComponent<Collider2D>();
            return c != null && c.isTrigger;
        }

        static void Contact((GameObject a, GameObject b, bool trigger) c, string phase)
        {
            foreach (var (me, other) in new[] { (c.a, c.b), (c.b, c.a) })
            {
                if (!me.activeInHierarchy || !other.activeInHierarchy) { contacts.Remove(c); return; }
                var col = other.GetComponent<Collider2D>();
                if (c.trigger) me.SendMessage("OnTrigger" + phase + "2D", col);
                else me.SendMessage("OnCollision" + phase + "2D", new Collision2D(col));
            }
        }

        static void Load(string name)
        {
            foreach (var r in roots.ToArray()) if (!r.kept) Kill(r);
            building = true;
            try { builders[name](); }
            finally { building = false; }
            var p = pending.ToArray();
            pending.Clear();
            foreach (var c in p) if (InScene(c.go)) Up(c);
            SceneManager.Loaded(name);
        }

        internal static IEnumerable<GameObject> Walk(GameObject g, bool inactive)
        {
            yield return g;
            foreach (var t in g.transform.children.ToArray())
                if (inactive || t.go.active)
                    foreach (var x in Walk(t.go, inactive)) yield return x;
        }

        internal static IEnumerable<GameObject> All() => roots.ToArray().Where(r => r.active).SelectMany(r => Walk(r, false));
        internal static List<Component> Comps() => All().SelectMany(g => g.comps).ToList();
        internal static bool InScene(GameObject g) => !g.transform.root.go.prefab;
        static bool Live(Component c) => !c.destroyed && (!(c is Behaviour b) || b._enabled) && c.go.activeInHierarchy;

        static void Starts()
        {
            foreach (var c in Comps())
                if (c.awoken && !c.started && Live(c)) { c.started = true; Send(c, "Start"); }
        }

        static void Each(string message)
        {
            foreach (var c in Comps()) if (c.started && Live(c)) Send(c, message);
        }

        // Calls the message on the class or the nearest base class declaring it, private ones included.
        internal static void Send(Component c, string name, object arg = null)
        {
            if (c.destroyed) return;
            var t = c.GetType();
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var k = t; k != null && m == null; k = k.BaseType)
                    m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length < 2);
                methods[(t, name)] = m;
            }
            if (m == null) return;
            // As in Unity, an exception in a message is logged and the frame goes on.
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.comps.Add(c);
            if (building) pending.Add(c);
            else if (InScene(g)) Up(c);
        }

        internal static void Up(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.on && Live(c)) { c.on = true; Send(c, "OnEnable"); }
        }

        internal static void Down(Component c, bool stopCoroutines)
        {
            if (stopCoroutines && c is MonoBehaviour m) m.StopAllCoroutines();
            if (c.on) { c.on = false; Send(c, "OnDisable"); }
        }

        internal static void Changed(GameObject g, bool was)
        {
            if (building || !InScene(g) || was == g.activeInHierarchy) return;
            if (was) Sleep(g); else Wake(g);
        }

        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray()) Up(c);
            foreach (var t in g.transform.children.ToArray()) if (t.go.active) Wake(t.go);
        }

        static void Sleep(GameObject g)
        {
            // A deactivated collider's contacts end, so none goes on when it is back in play.
            contacts.RemoveAll(c => c.a == g || c.b == g);
            foreach (var c in g.comps.ToArray()) Down(c, true);
            foreach (var t in g.transform.children.ToArray()) if (t.go.active) Sleep(t.go);
        }

        internal static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            var all = Walk(g, true).ToList();
            foreach (var o in all) foreach (var c in o.comps.ToArray()) Down(c, true);
            foreach (var o in all) foreach (var c in o.comps.ToArray()) Gone(c);
            var t = g.transform;
            if (t._parent is null) roots.Remove(g); else t._parent.children.Remove(t);
            foreach (var o in all) { o.destroyed = true; o.comps.ForEach(c => c.destroyed = true); }
        }

        internal static void Kill(Component c)
        {
            Down(c, true);
            Gone(c);
            c.destroyed = true;
            c.go.comps.Remove(c);
        }

        static void Gone(Component c)
        {
            if (c is MonoBehaviour m) m.CancelInvoke();
            if (c.awoken) { c.awoken = false; Send(c, "OnDestroy"); }
        }

        internal static void Step(Coroutine c)
        {
            c.frame = frame;
            bool more;
            try { more = c.e.MoveNext(); }
            catch (Exception x) { Console.Error.WriteLine(x); more = false; }
            if (!more) { c.done = true; return; }
            var y = c.e.Current;
            c.real = y is WaitForSecondsRealtime;
            c.until = y is WaitForSeconds w ? Time.now + w.seconds : y is WaitForSecondsRealtime r ? Time.real + r.seconds : -1;
            c.wait = y as Coroutine ?? (y is IEnumerator e ? c.owner.StartCoroutine(e) : null);
        }
    }

    public static class Time
    {
        internal static double now, real;
        /// <summary>
        /// Advances only by the seconds passed to RunFrame, not with the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator e;
        internal MonoBehaviour owner;
        internal Coroutine wait;
        internal double until;
        internal bool real, done;
        internal int frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unlike Unity's, which is a CustomYieldInstruction, this is a plain class that Engine.Step
    /// recognizes by its type.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Takes effect at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.next = sceneName;
        internal static void Loaded(string name)
        {
            try { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }
            catch (Exception e) { Console.Error.WriteLine(e); }
        }
        internal static void Clear() => sceneLoaded = null;
    }
}
