// Stand-in for UnityEngine.Object: names, identity, destruction and cloning as the Unity player does them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = string.Empty;

        /// <summary>True once the engine has destroyed the object; it then compares equal to null.</summary>
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? string.Empty; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float delay)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, delay);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored and anything not already destroyed is removed, whereas
        /// Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            if (go != null) return (T)(Object)GameObject.CloneTree(go, null);
            Component c = original as Component;
            if (c != null)
            {
                GameObject copy = GameObject.CloneTree(c.gameObject, null);
                return (T)(Object)copy.GetComponent(c.GetType());
            }
            Object clone = (Object)original.MemberwiseClone();
            clone.destroyed = false;
            return (T)clone;
        }

        /// <summary>
        /// Only a cloned GameObject is moved under parent; for a component the copy's GameObject
        /// stays at the root, whereas Unity puts the new object under parent in both cases.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            Object clone = Instantiate(original);
            GameObject go = clone as GameObject;
            if (go != null) go.transform.SetParent(parent, false);
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (typeof(GameObject) == typeof(T)) { found.Add((T)(Object)go); continue; }
                foreach (Component c in go.components)
                {
                    T t = c as T;
                    if (t != null && !(c is Behaviour && !((Behaviour)c).enabled)) found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>Copies a component's serialized state: fields are shared, UnityEvents start empty.</summary>
        internal static void CopyFields(object from, object to)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Component) || f.IsInitOnly) continue;
                    object value = f.GetValue(from);
                    if (value is Events.UnityEventBase)
                    {
                        value = Activator.CreateInstance(value.GetType());
                    }
                    else if (value is System.Collections.IList && value.GetType().IsGenericType)
                    {
                        value = Activator.CreateInstance(value.GetType(), value);
                    }
                    f.SetValue(to, value);
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}
