// Stand-in for the Unity player loop: the one static entry a host calls to run frames with a fixed
// step of simulated time, plus coroutines (Coroutine, yield instructions), Time and end-of-frame
// destruction. Plain and single-threaded, so runs are fast and repeatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Simulator
    {
        public static float step = 1f / 30f;
        internal static float now;
        internal static int frame;
        internal static int building;
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> doomed = new List<KeyValuePair<float, Object>>();
        // Requests in flight finish at the next frame's start, so a run's simulated time doesn't depend on the network.
        internal static readonly List<System.Threading.Tasks.Task> inflight = new List<System.Threading.Tasks.Task>();
        // Native plug-ins' messages, delivered at the start of a frame.
        internal static readonly List<Action> frameHooks = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, then queued destroys and scene loads.</summary>
        public static void Frame()
        {
            frame++;
            System.Threading.Tasks.Task.WaitAll(inflight.ToArray(), TimeSpan.FromSeconds(60));
            inflight.Clear();
            Time.deltaTime = step;
            now += step;
            foreach (Action hook in frameHooks.ToList())
            {
                try { hook(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            List<MonoBehaviour> current = live.Where(b => !b.destroyed && b.onEnabledCalled).OrderBy(Order).ToList();
            foreach (MonoBehaviour b in current) { if (!b.started && Alive(b)) { b.started = true; b.Message("Start", null); } }
            foreach (MonoBehaviour b in current) { if (Alive(b)) { b.Message("Update", null); } }
            foreach (Coroutine c in routines.ToList()) { c.Step(); }
            routines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in current) { if (Alive(b)) { b.Message("LateUpdate", null); } }
            Messages();
            foreach (var d in doomed.ToList())
            {
                if (d.Key <= now) { doomed.Remove(d); Kill(d.Value); }
            }
            live.RemoveAll(b => b.destroyed);
            SceneManager.ProcessLoads();
            // Coroutines waiting on a load that just finished go on now, before the new scene's Start.
            foreach (Coroutine c in routines.ToList()) { if (c.WaitsOnLoad()) { c.Step(); } }
            routines.RemoveAll(c => c.done);
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            float end = now + seconds;
            while (now < end - step / 2) { Frame(); }
        }

        /// <summary>Runs frames until the condition holds or the simulated seconds pass; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            float end = now + seconds;
            while (!condition())
            {
                if (now >= end) { return false; }
                Frame();
            }
            return true;
        }

        /// <summary>Objects made inside the builder are woken together afterwards, as a loaded scene is.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.isActiveAndEnabled; }

        // Renderers, colliders and cameras, for the messages the engine sends about them.
        internal static readonly List<Component> tracked = new List<Component>();
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        const float TriggerReach = 1f;

        static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.All<MonoBehaviour>().ToList()) { if (Alive(b)) { b.Message(message, args.Length == 0 ? null : args); } }
        }

        /// <summary>
        /// Plainly, as Unity would: OnBecameVisible/OnBecameInvisible when a renderer starts or stops
        /// being drawn, OnTriggerStay for colliders within reach of each other, OnRenderImage on the
        /// cameras' scripts after each frame.
        /// </summary>
        static void Messages()
        {
            tracked.RemoveAll(c => c.destroyed);
            foreach (Renderer r in tracked.OfType<Renderer>().ToList())
            {
                bool now = r.isVisible;
                if (now == visible.Contains(r)) { continue; }
                if (now) { visible.Add(r); Send(r.gameObject, "OnBecameVisible"); }
                else { visible.Remove(r); Send(r.gameObject, "OnBecameInvisible"); }
            }
            List<Collider> colliders = tracked.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            Vector3[] at = colliders.Select(c => c.transform.position).ToArray();
            Transform[] root = colliders.Select(c => c.transform.root).ToArray();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (root[i] == root[j] || Vector3.Distance(at[i], at[j]) > TriggerReach) { continue; }
                    Send(a.gameObject, "OnTriggerStay", b);
                    Send(b.gameObject, "OnTriggerStay", a);
                }
            }
            foreach (Camera cam in tracked.OfType<Camera>().Where(c => c.isActiveAndEnabled).ToList())
            {
                Send(cam.gameObject, "OnRenderImage", new RenderTexture(), new RenderTexture());
            }
        }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();

        internal static int Order(MonoBehaviour b)
        {
            Type t = b.GetType();
            if (!orders.TryGetValue(t, out int order)) { orders[t] = order = t.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0; }
            return order;
        }

        internal static void Track(MonoBehaviour b) { if (!live.Contains(b)) { live.Add(b); } }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo m)) { return m; }
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethod);
            }
            return methods[key] = m;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, name);
            owner.routines.Add(c);
            routines.Add(c);
            c.Step();
            return c;
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj is null || obj.destroyed) { return; }
            doomed.Add(new KeyValuePair<float, Object>(now + t, obj));
        }

        internal static void Kill(Object obj)
        {
            if (obj is null || obj.destroyed) { return; }
            if (obj is GameObject go)
            {
                foreach (MonoBehaviour b in go.Behaviours(false).ToList()) { b.Deactivate(); }
                foreach (MonoBehaviour b in go.Behaviours(false).ToList()) { if (b.awoken) { b.Message("OnDestroy", null); } b.destroyed = true; }
                MarkTree(go.transform);
                if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
                else { go.scene.roots.Remove(go); }
            }
            else if (obj is MonoBehaviour m)
            {
                m.Deactivate();
                if (m.awoken) { m.Message("OnDestroy", null); }
                m.destroyed = true;
            }
            else { obj.destroyed = true; }
        }

        static void MarkTree(Transform t)
        {
            t.gameObject.destroyed = true;
            foreach (Component c in t.gameObject.components) { c.destroyed = true; }
            foreach (Transform child in t.children) { MarkTree(child); }
        }

        /// <summary>Keeps the object outside the scenes, as a prefab asset that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.MoveTo(SceneManager.assets);
            return go;
        }

        /// <summary>The root objects of every loaded scene, those kept by DontDestroyOnLoad last: what a host shows.</summary>
        public static List<GameObject> Roots()
        {
            return SceneManager.Loaded().SelectMany(s => s.roots).Where(g => !g.destroyed).ToList();
        }

        /// <summary>Drops every object, scene, scene builder and timer: a fresh engine, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots()) { Kill(root); }
            live.Clear(); routines.Clear(); doomed.Clear(); inflight.Clear(); frameHooks.Clear(); tracked.Clear(); visible.Clear();
            SceneManager.Clear();
            Random.InitState(0);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time { get { return Simulator.now; } }
        public static float realtimeSinceStartup { get { return Simulator.now; } }
        public static int frameCount { get { return Simulator.frame; } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly IEnumerator first;
        internal readonly string methodName;
        internal bool done;
        object waiting;
        float until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            this.owner = owner;
            first = routine;
            methodName = name;
            stack.Push(routine);
        }

        internal bool Holds(IEnumerator e) { return ReferenceEquals(first, e); }
        internal bool WaitsOnLoad() { return waiting is AsyncOperation a && a.isDone; }
        internal void Stop() { done = true; owner.routines.Remove(this); }

        bool Waiting()
        {
            switch (waiting)
            {
                case null: return false;
                case WaitForSeconds w: return Simulator.now < until - 0.0001f;
                case CustomYieldInstruction c: return c.keepWaiting;
                case AsyncOperation a: return !a.isDone;
                case Coroutine c: return !c.done;
                default: return false;
            }
        }

        internal void Step()
        {
            if (done) { return; }
            if (owner.destroyed) { Stop(); return; }
            if (Waiting()) { return; }
            waiting = null;
            while (stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    // As in Unity, an exception ends the coroutine and is logged; the game goes on.
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                if (done) { return; }
                object y = e.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                // As in Unity, whatever it yields, it goes on in a later frame.
                waiting = y;
                if (y is WaitForSeconds w) { until = Simulator.now + w.seconds; }
                return;
            }
            Stop();
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> check;
        bool done;
        public bool isDone { get { return done || (check != null && check()); } internal set { done = value; } }
    }
}
