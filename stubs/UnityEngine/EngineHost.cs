// Stand-in for the engine's player loop: sends the scripts their messages and runs frames.
// This host driver is not engine API; the example and the tests use it to run a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scripts as the engine's player loop would. Reset and ClearScene empty the shared
    /// lists. Each Frame advances time and then sends Start, FixedUpdate, Update, the Invoke calls
    /// that are due, the per-frame components and LateUpdate, in that order. It ends by destroying
    /// whatever is due. Send finds each message by reflection and caches it by type and name.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The scene last asked for with Application.LoadLevel; nothing is loaded.</summary>
        public static string LoadedLevel;

        /// <summary>Clears the scene, time, input, saved prefs, ignored pairs and reseeds Random.</summary>
        public static void Reset(int seed = 0)
        {
            ClearScene();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.values.Clear();
            Physics.Reset();
            Random.generator = new System.Random(seed);
            Screen.width = 1280;
            Screen.height = 720;
            LoadedLevel = null;
        }

        /// <summary>Destroys every object, as loading another scene does; saved prefs stay.</summary>
        public static void ClearScene()
        {
            foreach (GameObject g in SceneObjects()) { if (g.transform.parent == null) { DestroyNow(g); } }
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
        }

        /// <summary>Makes an object that stands for a prefab: it is not in the scene and gets no
        /// messages; its copies made with Instantiate are.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject g = new GameObject(name);
            g.asset = true;
            return g;
        }

        /// <summary>Runs one frame of the given length in seconds (before time scale).</summary>
        public static void Frame(float seconds = 0.02f)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            RunStarts();
            // Here FixedUpdate runs exactly once per frame with that frame's deltaTime, unlike
            // Unity, which runs it zero or more times per frame at a fixed timestep.
            Broadcast("FixedUpdate");
            Physics.Step(Time.deltaTime);
            RunStarts();
            Broadcast("Update");
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.target && inv.target.gameObject.activeInHierarchy) { Send(inv.target, inv.method); }
            }
            foreach (GameObject g in SceneObjects().Where(o => o.activeInHierarchy))
            {
                foreach (Component c in g.components.ToArray()) { if (c is IFrameAdvanced a && a.Running) { a.Advance(Time.deltaTime); } }
            }
            Broadcast("LateUpdate");
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given time.</summary>
        public static void Run(float seconds, float frameLength = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frameLength) { Frame(frameLength); }
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.IsAsset).ToList(); }

        static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList()) { foreach (GameObject d in Hierarchy(c.gameObject)) { yield return d; } }
        }

        static void RunStarts()
        {
            foreach (Behaviour b in ActiveBehaviours().Where(b => !b.started).ToList())
            {
                if (b.started || !b.enabled || !b.gameObject.activeInHierarchy) { continue; }
                b.started = true;
                Send(b, "Start");
            }
        }

        static IEnumerable<Behaviour> ActiveBehaviours()
        {
            return SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Behaviour>().ToList()).Where(b => !b.destroyed && b.enabled).ToList();
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { Send(b, message); }
            }
        }

        /// <summary>Sends a message to every behaviour of an active object, as physics does.</summary>
        internal static void SendToObject(GameObject g, string message, object arg)
        {
            if (!g.activeInHierarchy) { return; }
            foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) { if (!b.destroyed) { Send(b, message, arg); } }
        }

        /// <summary>Calls the most derived declaration of the named method, public or not.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messageCache.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= args.Length);
                }
                messageCache[(type, message)] = method;
            }
            if (method == null) { return; }
            object[] pass = method.GetParameters().Length == 0 ? null : args;
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, pass, null);
        }

        /// <summary>Awake (once), then OnEnable, for a component whose object is active.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) { return; }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) { Send(b, "OnEnable"); }
        }

        internal static void ActivationChanged(GameObject root, bool wasActive)
        {
            bool now = root.activeInHierarchy;
            if (now == wasActive) { return; }
            foreach (GameObject g in Hierarchy(root).ToList())
            {
                if (!g.active && g != root) { continue; }
                foreach (Component c in g.components.ToList())
                {
                    if (now) { Wake(c); }
                    else if (c is Behaviour b && b.awoken && b.enabled) { Send(b, "OnDisable"); }
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) { return; }
            GameObject root = obj as GameObject;
            List<Component> doomed = root != null ? Hierarchy(root).SelectMany(g => g.components).ToList() : new List<Component> { (Component)obj };
            bool active = root != null ? root.activeInHierarchy : ((Component)obj).gameObject.activeInHierarchy;
            foreach (Behaviour b in doomed.OfType<Behaviour>())
            {
                if (active && b.awoken && b.enabled) { Send(b, "OnDisable"); }
                if (b.awoken) { Send(b, "OnDestroy"); }
            }
            foreach (Component c in doomed) { c.destroyed = true; }
            if (root != null)
            {
                foreach (GameObject g in Hierarchy(root).ToList()) { g.destroyed = true; objects.Remove(g); }
                if (root.transform.parent != null) { root.transform.parent.children.Remove(root.transform); }
            }
            else { ((Component)obj).gameObject.components.Remove((Component)obj); }
        }
    }

    /// <summary>A component the engine advances each frame (animations, agents).</summary>
    internal interface IFrameAdvanced
    {
        bool Running { get; }
        void Advance(float dt);
    }
}
