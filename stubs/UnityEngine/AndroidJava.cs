// Stand-in for the Unity engine's Java bridge (AndroidJavaClass / AndroidJavaObject): a Java class
// name is mapped to the C# stand-in type marked [JavaClass("java.name")] in any loaded assembly;
// its statics and the wrapped objects' methods are reached by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name) => Name = name;

        public string Name { get; }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        internal Type m_Class;
        internal object m_Object;

        /// <summary>
        /// Unity's public constructor that creates a Java object from a class name and arguments
        /// has no counterpart; objects here come only from wrapped return and static values.
        /// </summary>
        internal AndroidJavaObject()
        {
        }

        internal AndroidJavaObject(object instance)
        {
            m_Object = instance;
            m_Class = instance.GetType();
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            FieldInfo field = m_Class.GetField(fieldName, Statics);
            // Unity reads Java fields only, while this also falls back to a static C# property of
            // that name.
            PropertyInfo property = field == null ? m_Class.GetProperty(fieldName, Statics) : null;
            if (field == null && property == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            }
            object value = field != null ? field.GetValue(null) : property.GetValue(null);
            return (FieldType)Wrap(value, typeof(FieldType));
        }

        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => (ReturnType)Wrap(Invoke(null, methodName, args), typeof(ReturnType));

        public void Call(string methodName, params object[] args) => Invoke(m_Object, methodName, args);

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => (ReturnType)Wrap(Invoke(m_Object, methodName, args), typeof(ReturnType));

        public void Dispose() => m_Object = null;

        static object Wrap(object value, Type type) => type == typeof(AndroidJavaObject) && value != null ? new AndroidJavaObject(value) : value;

        // A static (target null) or instance method by name whose parameters take the arguments;
        // AndroidJavaObject arguments are passed as the objects they wrap.
        object Invoke(object target, string methodName, object[] args)
        {
            object[] values = (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.m_Object : a).ToArray();
            BindingFlags flags = target == null ? Statics : BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo method = m_Class.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && Accepts(m.GetParameters(), values));
            if (method == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_Class.Name + "." + methodName);
            }
            try
            {
                return method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static bool Accepts(ParameterInfo[] parameters, object[] values)
        {
            if (parameters.Length != values.Length)
            {
                return false;
            }
            for (int i = 0; i < values.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                if (values[i] == null ? p.IsValueType : !p.IsInstanceOfType(values[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Type> s_Classes = new Dictionary<string, Type>();

        public AndroidJavaClass(string className)
        {
            lock (s_Classes)
            {
                if (!s_Classes.TryGetValue(className, out m_Class))
                {
                    string stubs = typeof(JavaClassAttribute).Assembly.GetName().Name;
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.GetName().Name == stubs || assembly.GetReferencedAssemblies().Any(r => r.Name == stubs))
                        {
                            foreach (Type type in assembly.GetTypes())
                            {
                                JavaClassAttribute java = type.GetCustomAttribute<JavaClassAttribute>();
                                if (java != null)
                                {
                                    s_Classes[java.Name] = type;
                                }
                            }
                        }
                    }
                    s_Classes.TryGetValue(className, out m_Class);
                }
            }
            if (m_Class == null)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
        }
    }
}
