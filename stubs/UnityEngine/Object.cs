// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine owns.
// Destroyed objects compare equal to null; Instantiate makes an independent deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static Object Instantiate(Object original) => Instantiate(original, null);

        // As Unity's Instantiate(original, parent): the copy keeps its local values under parent.
        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // This stub makes a shallow memberwise copy, so a list or array field is shared
                // between the original and the clone, unlike Unity, which copies such objects
                // through its serializer.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject root = CloneTree(source, map, pairs);
            foreach (Component c in pairs)
            {
                CopyComponent(c, (Component)map[c], map);
            }
            root.name = source.name + "(Clone)";
            if (parent == null)
            {
                root.transform.localPosition = source.transform.position;
                root.transform.localRotation = source.transform.rotation;
                root.transform.localScale = source.transform.lossyScale;
            }
            SetAsset(root, false);
            if (parent != null)
            {
                root.transform.Attach(parent);
            }
            else
            {
                EngineHost.AddRoot(root);
            }
            EngineHost.Activated(root);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            map[src] = dst;
            foreach (Component c in src.m_Components)
            {
                map[c] = dst.AttachComponent(c.GetType());
                pairs.Add(c);
            }
            foreach (Transform child in src.transform.m_Children)
            {
                CloneTree(child.gameObject, map, pairs).transform.Attach(dst.transform);
            }
            return dst;
        }

        static void SetAsset(GameObject go, bool asset)
        {
            go.m_Asset = asset;
            foreach (Transform child in go.transform.m_Children)
            {
                SetAsset(child.gameObject, asset);
            }
        }

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b)
            {
                ((Behaviour)dst).enabled = b.enabled;
            }
            if (src is Transform t)
            {
                Transform d = (Transform)dst;
                d.localPosition = t.localPosition;
                d.localRotation = t.localRotation;
                d.localScale = t.localScale;
            }
            CopyFields(src, dst, map);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                // Every instance field goes through CloneValue, including private fields without
                // SerializeField and NonSerialized fields, unlike Unity, which copies only
                // serialized fields and leaves the others at the values the new object's
                // constructor and initializers give.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(dst, CloneValue(f.GetValue(src), f.GetValue(dst), map));
                }
            }
        }

        // Engine objects of the copied tree are remapped, other engine objects (art) and strings
        // are shared, arrays and lists are copied. Like Unity's serializer, delegates and plain
        // objects of non-serializable types keep the value the copy's constructor gave them.
        static object CloneValue(object value, object fresh, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Type || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Delegate)
            {
                return fresh;
            }
            object done;
            if (map.TryGetValue(value, out done))
            {
                return done;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Type element = type.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(element))
                {
                    return fresh;
                }
                Array copy = Array.CreateInstance(element, array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), null, map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0]))
                {
                    return fresh;
                }
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                {
                    copy.Add(CloneValue(item, null, map));
                }
                return copy;
            }
            bool engineType = type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
            bool libraryType = type.Assembly == typeof(object).Assembly || type.Assembly.GetName().Name.StartsWith("System", StringComparison.Ordinal);
            bool serializable = engineType || (type.IsDefined(typeof(SerializableAttribute), false) && !libraryType);
            if (serializable && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return fresh;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        // Takes effect at the end of the frame in which t seconds have passed.
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                EngineHost.DestroyLater(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                // The component is removed even when another component on the object requires it,
                // unlike Unity, which logs an error and keeps the component in that case.
                c.OnDestroying();
                c.m_Destroyed = true;
                c.gameObject?.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }
    }
}
