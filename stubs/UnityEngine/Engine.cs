// Stand-in for the Unity engine's player loop and services (UnityEngine), which no registry serves.
// EngineHost is stand-in-only: the host calls Frame(seconds) to run one frame, and SceneManager
// calls ClearScene() to empty the scene. Time, Input, Screen, PlayerPrefs, Application,
// AudioListener, Debug and SceneManager keep only what the scripts call; Input.PressKey/
// ReleaseKey/SetTouches are the host's way to feed them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        const float Epsilon = 1e-4f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int frameCount;

        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            // Equal to deltaTime, with none of Unity's smoothing.
            Time.smoothDeltaTime = Time.deltaTime;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in ActiveBehaviours())
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            // FixedUpdate runs once per frame here, not at Unity's fixed timestep, and no
            // LateUpdate is sent.
            if (Time.deltaTime > 0)
                SendAll("FixedUpdate");
            Physics.Step();
            SendAll("Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && (co.waitFor != null ? co.waitFor.done : frameCount >= co.resumeFrame && Time.time + Epsilon >= co.resumeAt))
                    Step(co);
            coroutines.RemoveAll(co => co.done);
            foreach (Invocation inv in invokes.ToArray())
                if (Time.time + Epsilon >= inv.at && invokes.Remove(inv) && inv.owner)
                    Call(inv.owner, FindMethod(inv.owner.GetType(), inv.method), null);
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
                if (Time.time + Epsilon >= d.Value && destroys.Remove(d))
                    DestroyNow(d.Key);
            Input.EndFrame();
        }

        internal static void ClearScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Physics.Clear();
        }

        internal static List<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    AddTree(go, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform)
                AddTree(child.gameObject, list);
        }

        static List<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Behaviour)
                            list.Add((Behaviour)c);
            return list;
        }

        static void SendAll(string message)
        {
            foreach (Behaviour b in ActiveBehaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                    Send(b, message);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                        found = m;
            methods[key] = found;
            return found;
        }

        internal static void Send(Component target, string message, object arg = null)
        {
            Call(target, FindMethod(target.GetType(), message), arg);
        }

        static object Call(Component target, MethodInfo m, object arg)
        {
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enableSent && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
                Activate(go);
            else if (wasActive && !now)
            {
                Deactivate(go);
                foreach (Coroutine co in coroutines)
                    if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                        co.done = true;
            }
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                Wake(c);
            foreach (Transform child in go.transform)
                Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enableSent)
                {
                    b.enableSent = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform)
                Deactivate(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (!co.owner || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                return;
            }
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            co.waitFor = null;
            co.resumeFrame = frameCount + 1;
            co.resumeAt = Time.time;
            // Only WaitForSeconds and a nested Coroutine are awaited; any other yielded value,
            // such as WaitForEndOfFrame or WaitUntil, resumes the next frame.
            if (!more)
                co.done = true;
            else if (co.routine.Current is WaitForSeconds)
                co.resumeAt = Time.time + ((WaitForSeconds)co.routine.Current).seconds;
            else if (co.routine.Current is Coroutine)
                co.waitFor = (Coroutine)co.routine.Current;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && co.routine == routine)
                    co.done = true;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj)
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(delay, 0)));
        }

        /// <summary>
        /// A destroyed object gets OnDisable but never OnDestroy, which Unity sends.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                go.transform.Detach();
                MarkDestroyed(go);
                return;
            }
            Component c = (Component)obj;
            // Destroying a Transform is silently ignored; Unity logs an error instead.
            if (c is Transform)
                return;
            Behaviour b = c as Behaviour;
            if (b != null && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform)
                MarkDestroyed(child.gameObject);
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
            foreach (Object o in map.Values)
                if (o is Component)
                {
                    Remap((Component)o, map);
                    ((Component)o).OnCloned();
                }
            Activate(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source);
            map[source] = copy;
            foreach (Component c in source.components)
            {
                // Every field is copied as it stands, private runtime state included, and lists or
                // class instances without engine objects stay shared with the original; Unity's
                // Instantiate copies only serialized fields and gives the clone its own copies.
                Component k = (Component)c.ShallowCopy();
                k.gameObject = copy;
                Behaviour b = k as Behaviour;
                if (b != null)
                    b.awoken = b.started = b.enableSent = false;
                copy.components.Add(k);
                map[c] = k;
            }
            copy.transform = (Transform)map[source.transform];
            copy.transform.children = new List<Transform>();
            copy.transform.Detach();
            if (parent != null)
                copy.transform.Attach(parent.transform);
            foreach (Transform child in source.transform)
                Clone(child.gameObject, copy, map);
            return copy;
        }

        // Fields that point into the copied hierarchy are pointed at the copies; events start empty.
        static void Remap(Component k, Dictionary<Object, Object> map)
        {
            // Unlike Unity, which keeps a copied UnityEvent's persistent listeners, each copy gets
            // an empty event.
            for (Type t = k.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(k);
                    if (v is Object)
                        f.SetValue(k, MapOne((Object)v, map));
                    else if (v is UnityEvent)
                        f.SetValue(k, Activator.CreateInstance(v.GetType()));
                    else if (v is IList && !(v is Transform))
                    {
                        Type element = v is Array ? v.GetType().GetElementType() : (v.GetType().IsGenericType ? v.GetType().GetGenericArguments()[0] : null);
                        if (element == null || !typeof(Object).IsAssignableFrom(element))
                            continue;
                        IList list = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
                        for (int i = 0; i < list.Count; i++)
                            list[i] = MapOne((Object)list[i], map);
                        f.SetValue(k, list);
                    }
                }
        }

        static Object MapOne(Object o, Dictionary<Object, Object> map)
        {
            Object mapped;
            return (object)o != null && map.TryGetValue(o, out mapped) ? mapped : o;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { F }
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static List<KeyCode> down = new List<KeyCode>();
        static List<KeyCode> up = new List<KeyCode>();
        /// <summary>
        /// Touches last one frame: EndFrame clears them, so a held finger must be set again each
        /// frame, where Unity keeps reporting it until lifted.
        /// </summary>
        static Touch[] current = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        // Stand-in only: what the host's device reports for the next frame.
        public static void PressKey(KeyCode key) { down.Add(key); }
        public static void ReleaseKey(KeyCode key) { up.Add(key); }
        public static void SetTouches(params Touch[] touches) { current = touches; }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            current = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size; Unity reports the real screen resolution.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only and lost when the process ends; Unity's PlayerPrefs are saved to
        /// disk.
        /// </summary>
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.ContainsKey(key) && prefs[key] is int ? (int)prefs[key] : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return prefs.ContainsKey(key) && prefs[key] is string ? (string)prefs[key] : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value; Unity gives the identifier set in the player settings.
        /// </summary>
        public static string identifier = "com.DefaultCompany.Game";
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Debug
    {
        static string last;

        // Like the console's Collapse: a message the same as the one before it is not printed again.
        public static void Log(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (text != last)
                Console.WriteLine(text);
            last = text;
        }

        public static void LogError(object message) { Console.Error.WriteLine(message); }
        /// <summary>
        /// Draws nothing; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Clears the scene and raises sceneLoaded at once, building no objects itself; Unity loads
        /// the scene's objects in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.ClearScene();
            if (sceneLoaded != null)
                sceneLoaded(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
