// Stand-in for UnityEngine.GameObject: components, activation and the lifecycle calls it triggers.
// Prefabs are not written: an object made from a placeholder prefab creates the children and
// components that code asks for (see Transform.Find and GetComponent).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPlaceholder;
        internal bool isAsset;
        internal bool keepOnLoad;
        bool selfActive = true;
        Transform objectTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform in this stub, unlike Unity, where a plain
            // GameObject gets a Transform and GetComponent<RectTransform>() gives null.
            objectTransform = new RectTransform();
            objectTransform.Attach(this);
            components.Add(objectTransform);
            if (!asset) EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return objectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any value is accepted here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here and CompareTag only compares strings, unlike Unity, which
        /// throws on setting a tag not defined in the project and logs an error when comparing with
        /// one.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Scene scene
        {
            get { return keepOnLoad ? new Scene("DontDestroyOnLoad") : SceneManager.GetActiveScene(); }
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !selfActive) return false;
                Transform p = objectTransform.parent;
                if (p == null) return !isAsset;
                return p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was != now) Propagate(now);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down the part of the hierarchy whose state changed.</summary>
        internal void Propagate(bool active)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (active) mb.Activate();
                else mb.Deactivate();
            }
            foreach (Transform child in objectTransform.children.ToArray())
            {
                if (child.gameObject.selfActive) child.gameObject.Propagate(active);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return objectTransform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy) mb.Activate();
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return AddComponent(type);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in objectTransform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the named method, private ones included, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Messages go to an object's behaviours even while it is inactive, unlike Unity, which
            // sends no messages to inactive objects.
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                received |= Messages.Call(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>Finds an active object by name, or by a path from a root object such as "UIRoot/WorldRoot".</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            if (slash >= 0)
            {
                string rootName = path.Substring(0, slash);
                foreach (GameObject root in EngineLoop.AllObjects())
                {
                    if (root.transform.parent != null || root.name != rootName || !root.activeInHierarchy) continue;
                    Transform t = root.transform.FindStrict(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.AllObjects())
            {
                if (go.name == path && go.activeInHierarchy) return go;
            }
            return null;
        }

        internal static GameObject CloneTree(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name, false);
            copy.isPlaceholder = original.isPlaceholder;
            copy.selfActive = original.selfActive;
            copy.layer = original.layer;
            copy.tag = original.tag;
            Transform t = copy.transform;
            Transform o = original.transform;
            t.CopyLayout(o);
            if (parent != null) t.SetParentInternal(parent);
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                CopyFields(c, cc);
                cc.Attach(copy);
                copy.components.Add(cc);
            }
            foreach (Transform child in o.children)
            {
                CloneTree(child.gameObject, t);
            }
            if (parent == null)
            {
                Remap(original, copy);
                if (copy.activeInHierarchy) copy.Propagate(true);
            }
            return copy;
        }

        /// <summary>As Unity does, a copied field that refers to an object inside the original tree
        /// refers to its copy (e.g. an item's Text fields on a cloned list row).</summary>
        static void Remap(GameObject original, GameObject copy)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Pair(original, copy, map);
            foreach (object c in map.Values)
            {
                if (!(c is Component) || c is Transform) continue;
                for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                {
                    foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c), mapped;
                        // Only a field that holds a single Object is remapped, so an array, list
                        // or nested class holding references into the original tree keeps them.
                        // Unity remaps those references too.
                        if (value is Object && !f.IsInitOnly && map.TryGetValue(value, out mapped)) f.SetValue(c, mapped);
                    }
                }
            }
        }

        static void Pair(GameObject original, GameObject copy, Dictionary<object, object> map)
        {
            map[original] = copy;
            map[original.transform] = copy.transform;
            List<Component> from = original.components.Where(x => !(x is Transform) && !x.destroyed).ToList();
            List<Component> to = copy.components.Where(x => !(x is Transform)).ToList();
            for (int i = 0; i < from.Count; i++) map[from[i]] = to[i];
            for (int i = 0; i < original.transform.children.Count; i++) Pair(original.transform.children[i].gameObject, copy.transform.children[i].gameObject, map);
        }
    }
}
