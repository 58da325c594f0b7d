// Stand-in for the Unity engine's player loop: the control surface a host program (the Player,
// tests) uses to run frames, deliver outside events and reset the scene. Game time advances only
// in Step, 1/60 s per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<Action> s_Posts = new List<Action>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<double, Object>> s_Destroys = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static HashSet<KeyCode> s_PressedNext = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        internal static int s_Frame;

        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static string StreamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string PersistentDataPath { get; set; } =
            string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR"))
                ? Path.Combine(AppContext.BaseDirectory, "data")
                : Environment.GetEnvironmentVariable("GAME_DATA_DIR");

        public static bool Offline { get; set; }

        public static bool QuitRequested { get; set; }

        public static IEnumerable<GameObject> RootObjects => s_Roots.ToArray();

        internal static double Now => s_Frame / 60.0;

        // One frame: posts, Start, FixedUpdate, Update, coroutines, Rigidbody2D motion, end-of-frame
        // coroutines, then deferred Destroy.
        public static void Step()
        {
            s_Frame++;
            s_Pressed = s_PressedNext;
            s_PressedNext = new HashSet<KeyCode>();
            Action[] posts;
            lock (s_Posts)
            {
                posts = s_Posts.ToArray();
                s_Posts.Clear();
            }
            foreach (Action post in posts)
            {
                try
                {
                    post();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (MonoBehaviour b in SceneBehaviours())
            {
                if (!b.m_Awoken && IsLive(b))
                {
                    Awake(b);
                }
                if (!b.m_Started && b.enabled && IsLive(b))
                {
                    b.m_Started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                }
            }
            // FixedUpdate runs exactly once per Step, while Unity runs it zero or more times per
            // frame at the fixed timestep.
            CallRunning("FixedUpdate");
            // LateUpdate is never called in Step, whereas Unity calls it each frame after Update
            // and the coroutines that yielded null.
            CallRunning("Update");
            RunCoroutines(false);
            // Unity moves Rigidbody2D bodies in the physics step right after FixedUpdate, before
            // Update; here they move once per frame, after Update and the coroutines.
            foreach (Rigidbody2D body in SceneObjects().SelectMany(go => go.GetComponents<Rigidbody2D>()))
            {
                if (body.gameObject.activeInHierarchy)
                {
                    body.Simulate(FrameTime);
                }
            }
            RunCoroutines(true);
            Object[] due = s_Destroys.Where(d => d.Key <= Now + 1e-5).Select(d => d.Value).ToArray();
            s_Destroys.RemoveAll(d => d.Key <= Now + 1e-5);
            foreach (Object obj in due)
            {
                Object.DestroyImmediate(obj);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-6);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static void Post(Action a)
        {
            lock (s_Posts)
            {
                s_Posts.Add(a);
            }
        }

        public static void PressKey(KeyCode k) => s_PressedNext.Add(k);

        public static void SetPaused(bool paused)
        {
            foreach (MonoBehaviour b in SceneBehaviours())
            {
                if (b.m_Awoken && IsLive(b))
                {
                    Call(b, "OnApplicationPause", paused);
                }
            }
        }

        // As the physics engine reports a contact: trigger messages when either collider is a
        // trigger, else collision messages, to the behaviours of both objects.
        public static void Contact(GameObject a, GameObject b)
        {
            Collider2D ca = a.GetComponent<Collider2D>();
            Collider2D cb = b.GetComponent<Collider2D>();
            // Unity reports a contact only when at least one of the two objects has a Rigidbody2D;
            // here any two objects with a Collider2D qualify.
            if (ca == null || cb == null)
            {
                Debug.LogWarning("contact: " + (ca == null ? a.name : b.name) + " has no Collider2D");
                return;
            }
            if (ca.isTrigger || cb.isTrigger)
            {
                SendContact(a, "OnTriggerEnter2D", cb);
                SendContact(b, "OnTriggerEnter2D", ca);
            }
            else
            {
                SendContact(a, "OnCollisionEnter2D", new Collision2D(cb));
                SendContact(b, "OnCollisionEnter2D", new Collision2D(ca));
            }
        }

        static void SendContact(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (IsLive(b))
                {
                    Call(b, message, arg);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject root in s_Roots.ToArray())
            {
                Object.DestroyImmediate(root);
            }
            s_Roots.Clear();
            lock (s_Posts)
            {
                s_Posts.Clear();
            }
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Pressed.Clear();
            s_PressedNext.Clear();
            s_Frame = 0;
            QuitRequested = false;
            RenderTexture.active = null;
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go))
            {
                s_Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);

        internal static void DestroyLater(Object obj, float t) => s_Destroys.Add(new KeyValuePair<double, Object>(Now + t, obj));

        // The active scene objects, depth first from the roots, and their behaviours.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                Collect(root, list);
            }
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (go.m_ActiveSelf)
            {
                list.Add(go);
                foreach (Transform child in go.transform.m_Children)
                {
                    Collect(child.gameObject, list);
                }
            }
        }

        static MonoBehaviour[] SceneBehaviours() => SceneObjects().SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToArray();

        static bool IsLive(MonoBehaviour b) => !b.m_Destroyed && b.m_GameObject != null && b.m_GameObject.activeInHierarchy;

        static void CallRunning(string message)
        {
            foreach (MonoBehaviour b in SceneBehaviours())
            {
                if (b.m_Started && b.enabled && IsLive(b))
                {
                    Call(b, message);
                }
            }
        }

        // Awake for the behaviours of an object that has just become active, parents first.
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            // No OnEnable or OnDisable is sent on these changes, while Unity sends OnEnable right
            // after each Awake and OnDisable on deactivation.
            bool active = go.activeInHierarchy;
            if (active && !wasActive)
            {
                Activated(go);
            }
            else if (wasActive && !active)
            {
                foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    StopCoroutines(b, null);
                }
            }
        }

        internal static void Activated(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_Awoken && IsLive(b))
                {
                    Awake(b);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Activated(child.gameObject);
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.m_Awoken = true;
            Call(b, "Awake");
        }

        internal static void Destroying(MonoBehaviour b)
        {
            // Unity sends OnDisable to an enabled, active behaviour before its OnDestroy; here
            // only OnDestroy is called.
            if (b.m_Awoken && !b.m_Destroyed)
            {
                Call(b, "OnDestroy");
            }
            StopCoroutines(b, null);
        }

        // Calls a life-cycle method if the behaviour's class (or a base) declares it.
        static object Call(MonoBehaviour b, string message, object arg = null)
        {
            Type type = b.GetType();
            string key = type.AssemblyQualifiedName + ":" + message;
            MethodInfo method;
            if (!s_Methods.TryGetValue(key, out method))
            {
                Type[] args = arg == null ? Type.EmptyTypes : new[] { arg is Collider2D ? typeof(Collider2D) : arg.GetType() };
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                }
                s_Methods[key] = method;
            }
            return method == null ? null : Invoke(b, method, arg == null ? null : new[] { arg });
        }

        // The method SendMessage calls: one parameter that takes the value, or none.
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            MethodInfo none = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m;
                    }
                    if (ps.Length == 0 && none == null)
                    {
                        none = m;
                    }
                }
            }
            return none;
        }

        // Game code runs through here: an exception is logged with its stack, as Unity's console
        // shows it, and the frame goes on.
        internal static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!IsLive(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (methodName == null || co.m_MethodName == methodName))
                {
                    co.m_Done = true;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (!IsLive(co.m_Owner))
                {
                    co.m_Done = true;
                }
                else if (IsReady(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        static bool IsReady(Coroutine co, bool endOfFrame)
        {
            if (co.m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || co.m_WaitFrame >= s_Frame)
            {
                return false;
            }
            if (co.m_Wait is WaitForSeconds)
            {
                return Now + 1e-5 >= co.m_WaitUntil;
            }
            if (co.m_Wait is Coroutine other)
            {
                return other.m_Done;
            }
            // Any other yielded object, WaitForFixedUpdate among them, resumes on the next frame's
            // run, while Unity holds it until that instruction is satisfied, such as after the
            // next FixedUpdate.
            return true;
        }

        // A coroutine that yielded this one goes on in the same frame, as in Unity.
        static void ResumeWaiters(Coroutine done)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Wait == done && !co.m_Done && co.m_WaitFrame < s_Frame && IsLive(co.m_Owner))
                {
                    Advance(co);
                }
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs at once as a sub-coroutine.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                        ResumeWaiters(co);
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = top.Current;
                co.m_WaitFrame = s_Frame;
                co.m_WaitUntil = top.Current is WaitForSeconds w ? Now + w.m_Seconds : 0;
                return;
            }
        }
    }
}
