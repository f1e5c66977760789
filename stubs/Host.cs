// Stands in for the Unity engine: the host's frame loop and scene loading, with Time, Input,
// Application, Debug and PlayerPrefs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's part: holds the scene, loads levels and runs frames.</summary>
    public static class Host
    {
        public const float frameSeconds = 0.02f;
        public static System.Action[] levels;
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static int frame;
        static int pendingLevel = -1;
        static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        static Dictionary<System.Type, FieldInfo[]> fields = new Dictionary<System.Type, FieldInfo[]>();

        /// <summary>Keeps a GameObject and its children out of the scene, for Instantiate to copy.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (var child in prefab.transform.children)
                MakePrefab(child.gameObject);
            return prefab;
        }

        public static void Load(int level)
        {
            objects.ToList().ForEach(Kill);
            coroutines.Clear();
            Physics.touching.Clear();
            Application.loadedLevel = level;
            levels[level]();
        }

        internal static void RequestLoad(int level) => pendingLevel = level;

        public static void Run(float seconds)
        {
            for (var n = (int)System.Math.Round(seconds / frameSeconds); n > 0; n--)
                Frame();
        }

        static void Frame()
        {
            frame++;
            // One FixedUpdate runs per frame here, and none while paused. Unity runs FixedUpdate
            // on its own fixed timestep, which can be zero or several times per frame.
            Time.deltaTime = frameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            if (Time.timeScale > 0)
            {
                foreach (var b in Live())
                    Call(b, "FixedUpdate", null);
                Physics.Simulate(frameSeconds * Time.timeScale);
            }
            foreach (var b in Live().Where(b => b.started))
                Call(b, "Update", null);
            foreach (var c in coroutines.ToList())
            {
                if (c.owner == null)
                    c.done = true;
                if (c.Ready)
                    c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            Input.pressed.Clear();
            foreach (var g in doomed.ToList())
            {
                g.transform.parent = null;
                Kill(g);
            }
            doomed.Clear();
            if (pendingLevel >= 0)
            {
                var level = pendingLevel;
                pendingLevel = -1;
                Load(level);
            }
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            g.components.ForEach(c => c.destroyed = true);
            foreach (var child in g.transform.children)
                Kill(child.gameObject);
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        /// <summary>Calls a script's method by name, if it has one; an IEnumerator result runs as a
        /// coroutine and an exception is logged, as the engine does.</summary>
        internal static bool Call(Component target, string methodName, object value)
        {
            var key = (target.GetType(), methodName);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
            if (method == null || target.destroyed)
                return method != null;
            try
            {
                var result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
                if (result is System.Collections.IEnumerator routine)
                    ((MonoBehaviour)target).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        /// <summary>The fields of a type that can hold engine objects, for Instantiate to relink.</summary>
        internal static FieldInfo[] ObjectFields(System.Type type)
        {
            if (!fields.TryGetValue(type, out var found))
            {
                var all = new List<FieldInfo>();
                for (var t = type; t != typeof(Object); t = t.BaseType)
                    all.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())));
                fields[type] = found = all.ToArray();
            }
            return found;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }

    /// <summary>Buttons and keys held are set by the host; a Down is true on the frame of the press only.</summary>
    public static class Input
    {
        public static HashSet<string> held = new HashSet<string>();
        internal static HashSet<string> pressed = new HashSet<string>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static void Hold(IEnumerable<string> names)
        {
            foreach (var name in names.Where(n => !held.Contains(n)))
                pressed.Add(name);
            held = new HashSet<string>(names);
        }

        /// <summary>
        /// An unset button reads false and an unset axis reads 0 here, whereas Unity throws for a
        /// button or axis that is not defined in its input settings.
        /// </summary>
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => pressed.Contains(name);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var value) ? value : 0;
    }

    public static class Application
    {
        public static int loadedLevel;
        /// <summary>Loads the level at the end of the frame.</summary>
        public static void LoadLevel(int level) => Host.RequestLoad(level);
    }

    public static class Debug
    {
        public static List<string> log = new List<string>();

        public static void Log(object message)
        {
            log.Add(message.ToString());
            System.Console.WriteLine(message);
        }

        public static void LogError(object message) => Log("ERROR: " + message);
    }

    /// <summary>Kept in a file, so values last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept as key=value lines in a text file in the working directory and rewritten
        /// on each SetInt. Unity keeps them in platform storage and writes them on Save or on quit.
        /// </summary>
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}
