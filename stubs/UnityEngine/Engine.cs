// Stand-in for the Unity engine (not the engine itself): the frame loop, scene loading, timers,
// coroutines and delayed destroys that the host drives. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the stand-in: scene builders, script order, frames.</summary>
    public static class Engine
    {
        /// <summary>Scene builders by name; each makes the scene's objects from code.</summary>
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Script execution order by type, lower first (the editor's project setting).</summary>
        public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
        public static HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> KeysBefore = new HashSet<KeyCode>();
        public static bool QuitRequested;
        /// <summary>Exceptions thrown by scripts; like the editor, the frame goes on after each.</summary>
        public static List<Exception> Errors = new List<Exception>();

        internal static List<GameObject> Objects = new List<GameObject>();
        internal static string ActiveScene = string.Empty;
        internal static bool Building;
        internal static string PendingScene;
        internal static AsyncOperation PendingAsync;
        internal static int Counter;

        static List<Timer> timers = new List<Timer>();
        static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        static List<KeyValuePair<float, GameObject>> destroys = new List<KeyValuePair<float, GameObject>>();
        static List<Action> nextFrame = new List<Action>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Timer { public float Time; public Object Owner; public Action Run; }

        /// <summary>Loads the first scene at once, as the player does when it starts.</summary>
        public static void Start(string scene)
        {
            LoadNow(scene);
        }

        /// <summary>One frame: Start, FixedUpdate, Update, timers, coroutines, LateUpdate, OnGUI, then frame end.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<Action> answers = new List<Action>(nextFrame);
            nextFrame.Clear();
            foreach (Action answer in answers) Guard(answer);
            RunStarts();
            // FixedUpdate runs exactly once per frame, where Unity runs it zero or more times to
            // keep a fixed step.
            Each("FixedUpdate");
            Each("Update");
            RunTimers();
            RunCoroutines();
            Each("LateUpdate");
            GUI.Labels.Clear();
            // OnGUI is called once per frame, where Unity calls it for each GUI event, layout and
            // repaint included.
            Each("OnGUI");
            EndOfFrame();
        }

        /// <summary>Runs an outside answer (an SDK callback) at the start of the next frame.</summary>
        internal static void Later(Action answer)
        {
            nextFrame.Add(answer);
        }

        /// <summary>Marks a built object and its children as an asset: outside the scene, never found.</summary>
        public static GameObject Asset(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
                Objects.Remove(t.gameObject);
            }
            return prefab;
        }

        /// <summary>Tells every live script the application was paused or resumed.</summary>
        public static void Pause(bool paused)
        {
            foreach (Behaviour b in Live(false)) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>Sends a contact to the components of one object, with the other's collider.</summary>
        public static void Contact(GameObject target, GameObject other, string message)
        {
            object arg = other.GetComponent<Collider2D>();
            // Only OnCollisionEnter2D gets a Collision2D; OnCollisionStay2D and OnCollisionExit2D
            // receive the Collider2D here, while Unity passes a Collision2D to all three.
            if (message == "OnCollisionEnter2D") arg = new Collision2D(other);
            foreach (Behaviour b in target.Behaviours().ToList())
                if (b.isActiveAndEnabled) Call(b, message, arg);
        }

        internal static void Register(GameObject go)
        {
            go.index = ++Counter;
            Objects.Add(go);
        }

        internal static void AddTimer(Object owner, float delay, Action run)
        {
            timers.Add(new Timer { Time = Time.time + delay, Owner = owner, Run = run });
        }

        internal static void AddCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
        }

        internal static void Destroy(GameObject go, float delay)
        {
            if (delay <= 0f) go.dying = true;
            destroys.Add(new KeyValuePair<float, GameObject>(Time.time + delay, go));
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name, converting the argument to the parameter's type.</summary>
        internal static bool Call(Behaviour target, string name, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                if (i == 0 && arg != null)
                    args[0] = ps[0].ParameterType.IsInstanceOfType(arg) ? arg
                        : Convert.ChangeType(arg, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                else
                    args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
            }
            Guard(() => m.Invoke(target, args));
            return true;
        }

        /// <summary>Runs script code; an exception is logged and kept, and the caller goes on.</summary>
        public static void Guard(Action run)
        {
            try
            {
                run();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(inner);
                Console.WriteLine("[exception] " + inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
            }
        }

        /// <summary>Awake then OnEnable, as when an object enters an active scene.</summary>
        internal static void Enable(Behaviour b)
        {
            if (Building || b.gameObject.isAsset) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!Building && b.awoken && !b.gameObject.isAsset) Call(b, "OnDisable");
        }

        /// <summary>The enabled scripts of active objects, in execution order then creation order.</summary>
        static List<Behaviour> Live(bool started)
        {
            return InOrder(Objects.Where(g => !g.dying && g.activeInHierarchy).SelectMany(g => g.Behaviours())
                .Where(b => b.enabled && b.awoken && (!started || b.started)));
        }

        static List<Behaviour> InOrder(IEnumerable<Behaviour> scripts)
        {
            return scripts.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0).ThenBy(b => b.gameObject.index).ToList();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Behaviour> fresh = Live(false).Where(b => !b.started).ToList();
                if (fresh.Count == 0) return;
                foreach (Behaviour b in fresh)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (Behaviour b in Live(true))
                if (b.isActiveAndEnabled && !b.gameObject.dying) Call(b, message);
        }

        static void RunTimers()
        {
            List<Timer> due = timers.Where(t => t.Time <= Time.time + 0.0001f).OrderBy(t => t.Time).ToList();
            foreach (Timer t in due)
            {
                timers.Remove(t);
                if (!Object.Dead(t.Owner)) t.Run();
            }
        }

        static void RunCoroutines()
        {
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in coroutines.ToList())
            {
                if (Object.Dead(c.Key) || !c.Key.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                // Only an unfinished AsyncOperation holds a coroutine back; any other yielded
                // value, a wait for seconds included, resumes it on the next frame, where Unity
                // would wait.
                if (c.Value.Current is AsyncOperation op && !op.isDone) continue;
                bool more = false;
                Guard(() => more = c.Value.MoveNext());
                if (!more) coroutines.Remove(c);
            }
        }

        static void EndOfFrame()
        {
            KeysBefore = new HashSet<KeyCode>(Keys);
            if (PendingAsync != null)
            {
                if (PendingAsync.progress >= 1f)
                {
                    PendingAsync.isDone = true;
                    PendingScene = PendingAsync.scene;
                    PendingAsync = null;
                }
                else
                {
                    // Progress steps by 0.25 a frame whatever the scene, where Unity's follows the
                    // real load.
                    PendingAsync.progress = Mathf.Min(1f, PendingAsync.progress + 0.25f);
                }
            }
            foreach (KeyValuePair<float, GameObject> d in destroys.Where(d => d.Key <= Time.time + 0.0001f).ToList())
            {
                destroys.Remove(d);
                Remove(d.Value);
            }
            if (PendingScene != null) LoadNow(PendingScene);
        }

        static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy)
                foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>()) Disable(b);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                Objects.Remove(t.gameObject);
            }
        }

        static void LoadNow(string scene)
        {
            PendingScene = null;
            PendingAsync = null;
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Remove(go);
            ActiveScene = scene;
            Console.WriteLine("[engine] scene " + scene);
            int first = Counter;
            Building = true;
            try
            {
                Scenes[scene]();
            }
            finally
            {
                Building = false;
            }
            foreach (Behaviour b in InOrder(Objects.Where(g => g.index > first && g.activeInHierarchy).SelectMany(g => g.Behaviours()))) Enable(b);
        }
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the scene at the end of the frame, keeping DontDestroyOnLoad objects.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.PendingScene = sceneName;
        }

        /// <summary>Loads over a few frames; progress reaches 1 a frame before the scene is replaced.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.PendingAsync = new AsyncOperation { scene = sceneName };
            return Engine.PendingAsync;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene };
        }
    }
}
