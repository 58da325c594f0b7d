// Stand-in for the Unity engine's Resources: a prefab is a view text file under
// EngineHost.ResourcesPath (shape in README.md, "Views"), read once and kept as an asset
// (not in the scene, no life cycle); art (sprites, textures, materials, clips) is a blank
// placeholder asset named by its path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] EngineNamespaces = { "UnityEngine", "UnityEngine.UI", "Colorful", "cn.sharesdk.unity3d" };
        static readonly Dictionary<string, GameObject> s_Views = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> s_Art = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static Dictionary<string, string> s_Files;
        static string s_FilesRoot;

        public static Object Load(string path) => Load(path, typeof(Object));

        // The view's root GameObject, or its component of the asked type; otherwise a placeholder
        // of the art type (a Texture2D when no type is asked); null for anything else.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path.Trim().Replace('\\', '/').ToLowerInvariant();
            GameObject view = View(key);
            if (view != null)
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                {
                    return view;
                }
                if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return view.GetComponent(systemTypeInstance);
                }
            }
            Type type = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
            if (!IsArt(type))
            {
                return null;
            }
            // Unity's Resources.Load gives null when no asset exists at the path, but here any
            // path asked for as an art type gets a blank placeholder, made once per type and path
            // and returned again on later calls.
            Object asset;
            if (!s_Art.TryGetValue(type.FullName + ":" + key, out asset))
            {
                asset = type == typeof(Texture2D) ? new Texture2D(100, 100) : (Object)Activator.CreateInstance(type, true);
                asset.name = path.Trim();
                s_Art[type.FullName + ":" + key] = asset;
            }
            return asset;
        }

        internal static void ClearCache()
        {
            s_Views.Clear();
            s_Art.Clear();
            s_Files = null;
        }

        static bool IsArt(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t)
                && !t.IsAbstract && (t == typeof(Texture2D) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }

        static GameObject View(string key)
        {
            GameObject view;
            if (s_Views.TryGetValue(key, out view))
            {
                return view;
            }
            string root = EngineHost.ResourcesPath;
            if (s_Files == null || s_FilesRoot != root)
            {
                s_FilesRoot = root;
                s_Files = new Dictionary<string, string>();
                if (Directory.Exists(root))
                {
                    foreach (string file in Directory.EnumerateFiles(root, "*.txt", SearchOption.AllDirectories))
                    {
                        string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                        s_Files[rel.Substring(0, rel.Length - 4).ToLowerInvariant()] = file;
                    }
                }
            }
            string path;
            if (!s_Files.TryGetValue(key, out path))
            {
                return null;
            }
            // Unity loads prefabs from its serialized asset data, but here the view text is parsed
            // on first use, and a malformed line throws InvalidDataException that names the file
            // and line.
            view = new ViewReader(path).Read();
            s_Views[key] = view;
            return view;
        }

        // Engine short names first, then a full type name in any loaded assembly.
        internal static Type ResolveComponent(string name)
        {
            Type type;
            if (!s_Types.TryGetValue(name, out type))
            {
                type = FindComponentType(name);
                if (type == null)
                {
                    LoadReferencedAssemblies();
                    type = FindComponentType(name);
                }
                s_Types[name] = type;
            }
            return type;
        }

        static Type FindComponentType(string name) => EngineNamespaces.Select(ns => ns + "." + name).Append(name)
            .SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n)))
            .FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);

        // The game's assembly may not be loaded yet when a host loads a view first.
        static void LoadReferencedAssemblies()
        {
            HashSet<string> known = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                foreach (AssemblyName reference in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (known.Add(reference.Name))
                    {
                        try
                        {
                            queue.Enqueue(Assembly.Load(reference));
                        }
                        catch (Exception)
                        {
                            // Not every reference is present in a host's output; the rest still count.
                        }
                    }
                }
            }
        }

        sealed class RefLine
        {
            public Component Component;
            public MemberInfo Member;
            public int Index;
            public string Target;
            public int Line;
        }

        // Reads one view file into a prefab asset (see the file comment).
        sealed class ViewReader
        {
            static readonly Regex Assignment = new Regex(@"^([A-Za-z_][A-Za-z0-9_]*)(?:\[(\d+)\])?\s*=\s*(.*)$");
            readonly string m_File;
            readonly List<GameObject> m_Stack = new List<GameObject>();
            readonly List<RefLine> m_Refs = new List<RefLine>();
            readonly Dictionary<Tuple<Component, MemberInfo>, SortedDictionary<int, object>> m_Elements = new Dictionary<Tuple<Component, MemberInfo>, SortedDictionary<int, object>>();
            GameObject m_Root;

            public ViewReader(string file) => m_File = file;

            Exception Error(int line, string message)
            {
                return new InvalidDataException(m_File + ":" + line + ": " + message);
            }

            public GameObject Read()
            {
                string[] lines = File.ReadAllLines(m_File);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].TrimEnd();
                    int indent = line.Length - line.TrimStart(' ').Length;
                    string text = line.Substring(indent);
                    if (text.Length == 0 || text.StartsWith("#", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    if (indent % 2 != 0 || text.StartsWith("\t", StringComparison.Ordinal))
                    {
                        throw Error(i + 1, "indentation must be 2 spaces per level");
                    }
                    ReadLine(indent / 2, text, i + 1);
                }
                if (m_Root == null)
                {
                    throw Error(lines.Length, "no object in view");
                }
                FillElements();
                WireReferences();
                return m_Root;
            }

            GameObject Owner(int level, int line)
            {
                if (level == 0 || level > m_Stack.Count)
                {
                    throw Error(line, "a setting must be indented one level below its object");
                }
                return m_Stack[level - 1];
            }

            void ReadLine(int level, string text, int line)
            {
                Match m = Assignment.Match(text);
                if (m.Success)
                {
                    Assign(Owner(level, line), m.Groups[1].Value, m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : -1, m.Groups[3].Value, line);
                }
                else if (text == "inactive")
                {
                    Owner(level, line).m_ActiveSelf = false;
                }
                else if (text.StartsWith("tag ", StringComparison.Ordinal))
                {
                    Owner(level, line).tag = text.Substring(4).Trim();
                }
                else if (text.IndexOf(':') > 0)
                {
                    if (level > m_Stack.Count || (level == 0 && m_Root != null))
                    {
                        throw Error(line, level == 0 ? "a view has one root object" : "object indented too deep");
                    }
                    int colon = text.IndexOf(':');
                    GameObject go = new GameObject(text.Substring(0, colon).Trim(), true);
                    foreach (string component in text.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Type type = ResolveComponent(component);
                        if (type == null)
                        {
                            throw Error(line, "unknown component " + component);
                        }
                        go.AttachComponent(type);
                    }
                    if (level == 0)
                    {
                        m_Root = go;
                    }
                    else
                    {
                        go.transform.Attach(m_Stack[level - 1].transform);
                    }
                    m_Stack.RemoveRange(level, m_Stack.Count - level);
                    m_Stack.Add(go);
                }
                else
                {
                    throw Error(line, "cannot read '" + text + "'");
                }
            }

            // key = value on the first component that has a field or property of that name.
            void Assign(GameObject go, string key, int index, string value, int line)
            {
                Component component = null;
                MemberInfo member = null;
                foreach (Component c in go.m_Components)
                {
                    member = FindMember(c.GetType(), key);
                    if (member != null)
                    {
                        component = c;
                        break;
                    }
                }
                if (member == null)
                {
                    throw Error(line, go.name + " has no component with a field or property " + key);
                }
                Type type = MemberType(member);
                if (index >= 0)
                {
                    type = ElementType(type);
                    if (type == null)
                    {
                        throw Error(line, key + " is not an array or list");
                    }
                }
                if (IsReference(type))
                {
                    m_Refs.Add(new RefLine { Component = component, Member = member, Index = index, Target = value, Line = line });
                    return;
                }
                object converted;
                try
                {
                    converted = Convert(value, type);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
                {
                    throw Error(line, "cannot read '" + value + "' as " + type.Name + ": " + e.Message);
                }
                if (index < 0)
                {
                    SetMember(component, member, converted);
                    return;
                }
                Tuple<Component, MemberInfo> slot = Tuple.Create(component, member);
                if (!m_Elements.ContainsKey(slot))
                {
                    m_Elements[slot] = new SortedDictionary<int, object>();
                }
                m_Elements[slot][index] = converted;
            }

            static object Convert(string value, Type type)
            {
                if (type == typeof(string))
                {
                    return value;
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, value, true);
                }
                if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
                {
                    float[] n = value.Trim('(', ')', ' ').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    if (type == typeof(Vector2))
                    {
                        return new Vector2(n[0], n[1]);
                    }
                    if (type == typeof(Vector3))
                    {
                        return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
                    }
                    return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
                }
                if (type == typeof(Texture) || IsArt(type))
                {
                    // An art field set in a view gets a placeholder named by the value, whereas a
                    // Unity prefab references the real asset.
                    return Load(value, type);
                }
                if (type.IsPrimitive)
                {
                    return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                throw new ArgumentException("no conversion to " + type);
            }

            void FillElements()
            {
                foreach (KeyValuePair<Tuple<Component, MemberInfo>, SortedDictionary<int, object>> slot in m_Elements)
                {
                    Type type = MemberType(slot.Key.Item2);
                    object[] items = new object[slot.Value.Keys.Max() + 1];
                    foreach (KeyValuePair<int, object> item in slot.Value)
                    {
                        items[item.Key] = item.Value;
                    }
                    SetMember(slot.Key.Item1, slot.Key.Item2, MakeCollection(type, items));
                }
            }

            // Explicit "field = Object" lines first, then every serialized reference field by name.
            void WireReferences()
            {
                foreach (IGrouping<Tuple<Component, MemberInfo>, RefLine> group in m_Refs.GroupBy(r => Tuple.Create(r.Component, r.Member)))
                {
                    Component component = group.Key.Item1;
                    Type type = MemberType(group.Key.Item2);
                    Type element = ElementType(type);
                    if (group.First().Index < 0)
                    {
                        RefLine r = group.Last();
                        SetMember(component, r.Member, Resolve(component.gameObject, r.Target, type, r.Line));
                        continue;
                    }
                    object[] items = new object[group.Max(r => r.Index) + 1];
                    foreach (RefLine r in group)
                    {
                        items[r.Index] = Resolve(component.gameObject, r.Target, element, r.Line);
                    }
                    SetMember(component, group.Key.Item2, MakeCollection(type, items));
                }
                // In Unity a serialized reference field that the prefab data leaves unset stays
                // null, but here each such field without an explicit line is filled from an object
                // in the view whose name equals the field name.
                HashSet<Tuple<Component, MemberInfo>> explicitly = new HashSet<Tuple<Component, MemberInfo>>(m_Refs.Select(r => Tuple.Create(r.Component, r.Member)));
                foreach (GameObject go in m_Root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
                {
                    foreach (Component component in go.m_Components)
                    {
                        foreach (FieldInfo field in SerializedFields(component.GetType()))
                        {
                            if (!explicitly.Contains(Tuple.Create(component, (MemberInfo)field)))
                            {
                                WireByName(component, field);
                            }
                        }
                    }
                }
            }

            void WireByName(Component component, FieldInfo field)
            {
                Type type = field.FieldType;
                if (IsReference(type))
                {
                    GameObject target = FindObject(component.gameObject, field.Name);
                    object value = target == null ? null : Pick(target, type);
                    if (value != null)
                    {
                        field.SetValue(component, value);
                    }
                    return;
                }
                Type element = ElementType(type);
                if (element == null || !IsReference(element))
                {
                    return;
                }
                List<object> items = new List<object>();
                for (GameObject target; (target = FindObject(component.gameObject, field.Name + "[" + items.Count + "]")) != null;)
                {
                    items.Add(Pick(target, element));
                }
                if (items.Count > 0 || field.GetValue(component) == null)
                {
                    field.SetValue(component, MakeCollection(type, items.ToArray()));
                }
            }

            object Resolve(GameObject from, string name, Type type, int line)
            {
                GameObject target = FindObject(from, name);
                if (target == null)
                {
                    throw Error(line, "no object named " + name + " in the view");
                }
                object value = Pick(target, type);
                if (value == null)
                {
                    throw Error(line, name + " has no " + type.Name);
                }
                return value;
            }

            // The component's own subtree first, then the whole view.
            GameObject FindObject(GameObject from, string name)
            {
                return FindBelow(from, name) ?? FindBelow(m_Root, name);
            }

            static GameObject FindBelow(GameObject go, string name)
            {
                if (go.name == name)
                {
                    return go;
                }
                foreach (Transform child in go.transform.m_Children)
                {
                    GameObject found = FindBelow(child.gameObject, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            }

            static object Pick(GameObject target, Type type) => type == typeof(GameObject) ? target : (object)target.GetComponent(type);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked [NonSerialized] and readonly public fields are also
                    // taken here, though Unity's serializer skips both.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        yield return f;
                    }
                }
            }
        }

        static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, flags);
                if (field != null)
                {
                    return field;
                }
                PropertyInfo property = t.GetProperty(name, flags);
                if (property != null && property.CanWrite)
                {
                    return property;
                }
            }
            return null;
        }

        static Type MemberType(MemberInfo member) => member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;

        static void SetMember(object target, MemberInfo member, object value)
        {
            if (member is FieldInfo f)
            {
                f.SetValue(target, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(target, value);
            }
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        static bool IsReference(Type type) => type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);

        // An array or List<T> of the member's type holding items (missing ones default).
        static object MakeCollection(Type type, object[] items)
        {
            Type element = ElementType(type);
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] != null)
                    {
                        array.SetValue(items[i], i);
                    }
                }
                return array;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items)
            {
                list.Add(item ?? (element.IsValueType ? Activator.CreateInstance(element) : null));
            }
            return list;
        }
    }
}
