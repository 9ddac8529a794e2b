// Stand-in for Unity's Android bridge (AndroidJavaClass / AndroidJavaObject). The phone's native layer is
// not here: the player stand-in defines the "Java" classes it needs as plain objects, and calls are
// made on them by method name. Native code answers Unity with UnitySendMessage, on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each call is resolved by reflection on a plain .NET object registered with Define: a class
    /// name maps to an object whose instance members serve as statics and to a factory for new
    /// instances. No JNI is used, so no Java code runs and, unlike Unity, Dispose has no reference
    /// to release.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Func<object[], object>> constructors = new Dictionary<string, Func<object[], object>>();
        static readonly Dictionary<string, object> classes = new Dictionary<string, object>();

        internal object target;

        /// <summary>Defines a Java class: its static members are those of classObject, new instances come from create.</summary>
        public static void Define(string className, object classObject, Func<object[], object> create)
        {
            classes[className] = classObject;
            if (create != null) constructors[className] = create;
        }

        internal AndroidJavaObject(object target)
        {
            this.target = target;
        }

        protected AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            Func<object[], object> create;
            if (!constructors.TryGetValue(className, out create)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            target = create(args);
        }

        internal static object ClassObject(string className)
        {
            object c;
            if (!classes.TryGetValue(className, out c)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return c;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(target, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(target, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(target, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(target, methodName, args));
        }

        public T Get<T>(string fieldName)
        {
            return Convert<T>(Read(target, fieldName));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Convert<T>(Read(target, fieldName));
        }

        static object Read(object on, string name)
        {
            Type t = on.GetType();
            PropertyInfo p = t.GetProperty(name);
            if (p != null) return p.GetValue(on);
            FieldInfo f = t.GetField(name);
            if (f != null) return f.GetValue(on);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);
        }

        static object Invoke(object on, string name, object[] args)
        {
            args = args ?? new object[0];
            // The first public method with this name and argument count is chosen, whatever the
            // argument types. Unity instead builds a JNI signature from the argument types, so it
            // tells apart overloads of equal arity that this lookup does not.
            MethodInfo m = on.GetType().GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            object[] converted = m.GetParameters().Select((p, i) => ChangeType(args[i], p.ParameterType)).ToArray();
            try
            {
                return m.Invoke(on, converted);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static object ChangeType(object value, Type type)
        {
            AndroidJavaObject j = value as AndroidJavaObject;
            if (j != null) value = j.target;
            if (value == null || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type);
        }

        static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default(T) : (T)(object)new AndroidJavaObject(value);
            if (value == null) return default(T);
            return (T)ChangeType(value, typeof(T));
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            target = ClassObject(className);
        }

        /// <summary>What the native side calls to reach a GameObject's method: delivered on the main thread.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            EngineLoop.Post(() =>
            {
                GameObject go = GameObject.Find(gameObjectName);
                if (go == null)
                {
                    Debug.LogError("UnitySendMessage: object " + gameObjectName + " not found");
                    return;
                }
                go.SendMessage(methodName, message);
            });
        }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}
