// Stand-in for the Unity engine: GameObject, Component and Behaviour. A GameObject holds its
// components (the Transform first); scene objects are found from EngineHost's root list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // True for the objects of a loaded view (a prefab asset): not in the scene, no life cycle.
        internal bool m_Asset;
        bool m_Dying;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false) => EngineHost.AddRoot(this);

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_Asset = asset;
            AttachComponent(typeof(Transform));
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)m_Components[0];

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_Asset || !m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            EngineHost.HierarchyChanged(this, wasActive);
        }

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        // As Unity: depth first from this object; inactive objects are skipped unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!go.m_ActiveSelf && !includeInactive)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_Children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component c = AttachComponent(componentType);
            if (c is MonoBehaviour b && activeInHierarchy)
            {
                EngineHost.Awake(b);
            }
            return c;
        }

        // Creates the component without life cycle. Adding a RectTransform replaces the Transform.
        internal Component AttachComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + type + " is not a component type");
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = m_Components.Count > 0 ? (Transform)m_Components[0] : null;
                if (old != null && type.IsInstanceOfType(old))
                {
                    return old;
                }
                Transform t = (Transform)Activator.CreateInstance(type, true);
                t.m_GameObject = this;
                if (old == null)
                {
                    m_Components.Add(t);
                }
                else
                {
                    t.TakeOver(old);
                    m_Components[0] = t;
                }
                return t;
            }
            // RequireComponent and DisallowMultipleComponent are not checked here, unlike Unity,
            // which first adds the components a type requires and refuses a second component of a
            // disallowed type.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        // Unity's GameObject.Find: an active scene object by name, or by "A/B" path.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            return EngineHost.SceneObjects().FirstOrDefault(go => PathMatches(go.transform, path, fromRoot));
        }

        static bool PathMatches(Transform t, string[] path, bool fromRoot)
        {
            for (int i = path.Length - 1; i >= (fromRoot ? 1 : 0); i--)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
                t = t.m_Parent;
            }
            return !fromRoot || t == null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        // Calls the method of that name (any visibility) on each behaviour of this object, if active.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (MonoBehaviour b in activeInHierarchy ? GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
            {
                MethodInfo m = EngineHost.FindMessage(b.GetType(), methodName, value);
                if (m != null)
                {
                    received = true;
                    EngineHost.Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // OnDestroy for the awakened behaviours of the whole tree (parents first), then the tree
        // is detached and marked destroyed.
        internal void DestroyTree()
        {
            if (m_Dying || m_Destroyed)
            {
                return;
            }
            SendDestroy(this);
            transform.Detach();
            MarkDestroyed(this);
        }

        static void SendDestroy(GameObject go)
        {
            go.m_Dying = true;
            foreach (Component c in go.m_Components.ToArray())
            {
                c.OnDestroying();
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                SendDestroy(child.gameObject);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;

        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set
            {
                if (m_GameObject != null)
                {
                    m_GameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        // A behaviour that had its Awake gets OnDestroy; its coroutines stop.
        internal void OnDestroying()
        {
            if (this is MonoBehaviour b)
            {
                EngineHost.Destroying(b);
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only stores the flag, unlike Unity, where changing it on a
        /// behaviour of an active object also calls its OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }
}
