// Stand-in for the Unity player's frame loop. The player stand-in (or a test) steps it; each frame runs,
// as Unity does: posted native calls, Start, FixedUpdate, Update, coroutines and Invokes, LateUpdate,
// end-of-frame coroutines, destruction and a pending scene load. Game time advances by a fixed step
// per frame; while network work is in flight a frame waits for it up to one step of real time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Task> io = new List<Task>();
        static string pendingScene;
        internal static float levelLoadedAt;

        /// <summary>Builds the named scene's objects; set by the player stand-in (its scene table).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Raised once a scene has been built; the player stand-in watches for "Start".</summary>
        public static event Action<string> SceneLoaded;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Raised each frame after Update; the plug-in stand-ins (tweens, timers) advance on it.</summary>
        public static event Action Ticked;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return objects.Where(o => !o.destroyed).ToArray();
        }

        public static IEnumerable<GameObject> RootObjects()
        {
            return AllObjects().Where(o => o.transform.parent == null);
        }

        /// <summary>A blank scene object standing for one the scene holds: code finding children or
        /// components under it gets them made, as under a placeholder prefab.</summary>
        public static GameObject Placeholder(string name)
        {
            GameObject go = new GameObject(name, false);
            go.isPlaceholder = true;
            return go;
        }

        public static bool IsPlaceholder(GameObject go)
        {
            return go.isPlaceholder;
        }

        /// <summary>Runs an action on the main thread at the start of the next frame; safe from any thread.</summary>
        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        /// <summary>Network work in flight: frames wait for it in real time instead of racing past it.</summary>
        public static void TrackIO(Task task)
        {
            lock (io)
            {
                io.Add(task);
            }
        }

        public static void Run(float seconds)
        {
            float end = Time.now + seconds - FrameStep * 0.5f;
            do
            {
                Step();
            }
            while (Time.now < end && !QuitRequested);
        }

        /// <summary>Steps frames until the condition holds or the game time runs out; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.now + maxSeconds;
            while (!condition())
            {
                if (Time.now >= end || QuitRequested) return false;
                Step();
            }
            return true;
        }

        public static void Step()
        {
            WaitForIO();
            Time.frames++;
            Time.now += Time.deltaTime;
            Time.unscaledNow += Time.step;
            Input.BeginFrame();

            Action action;
            while (posted.TryDequeue(out action))
            {
                Guard(action);
            }

            MonoBehaviour[] live = Behaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it as many
            // times as its fixed timestep fits into the elapsed time, possibly none.
            foreach (MonoBehaviour mb in live)
            {
                if (Runs(mb) && mb.started) Messages.Call(mb, "FixedUpdate", null);
            }
            foreach (MonoBehaviour mb in live)
            {
                if (Runs(mb) && mb.started) Messages.Call(mb, "Update", null);
            }
            if (Ticked != null) Guard(Ticked);
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in live)
            {
                if (Runs(mb) && mb.started) Messages.Call(mb, "LateUpdate", null);
            }
            RunCoroutines(true);
            RunDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                BuildScene(scene);
            }
            Input.EndFrame();
        }

        static void WaitForIO()
        {
            Task[] pending;
            lock (io)
            {
                io.RemoveAll(t => t.IsCompleted);
                pending = io.ToArray();
            }
            if (pending.Length > 0)
            {
                Task.WaitAny(pending, (int)(FrameStep * 1000));
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static MonoBehaviour[] Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) list.Add(mb);
                }
            }
            return list.ToArray();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner && c.root == routine) c.stopped = true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner)) c.stopped = true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Finished) continue;
                if (c.owner.destroyed)
                {
                    c.stopped = true;
                    continue;
                }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            coroutines.RemoveAll(c => c.Finished);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.now >= c.resumeAt;
            Coroutine other = w as Coroutine;
            if (other != null) return other.Finished;
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            // A yielded WaitForFixedUpdate, AsyncOperation or any other value ends up here and
            // resumes on the next frame's ordinary pass. Unity resumes WaitForFixedUpdate after
            // the fixed step and holds an AsyncOperation until it is done, which in this stub it
            // always is.
            return true;
        }

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested, as in Unity.</summary>
        static void Advance(Coroutine c)
        {
            c.waitingOn = null;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.stopped) return;
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitingOn = y;
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null) c.resumeAt = Time.now + wait.seconds;
                return;
            }
            c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.now + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => ReferenceEquals(i.owner, owner) && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (Time.now + 1e-4f < i.at || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat;
                else invokes.Remove(i);
                if (i.owner.gameObject.activeInHierarchy || i.repeat <= 0) Messages.Call(i.owner, i.method, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.now + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in pendingDestroy.ToArray())
            {
                if (entry.Value > Time.now + 1e-4f) continue;
                pendingDestroy.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        /// <summary>OnDisable and OnDestroy, then the object (and a GameObject's children) compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                go.transform.SetParentInternal(null);
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    Messages.Call(mb, "OnDisable", null);
                }
                if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Destroys the scene's objects (not those kept by DontDestroyOnLoad) and builds the named scene.</summary>
        public static void BuildScene(string name)
        {
            foreach (GameObject root in RootObjects().ToArray())
            {
                if (!root.keepOnLoad) DestroyNow(root);
            }
            SceneManager.active = new Scene(name);
            levelLoadedAt = Time.now;
            if (SceneBuilder != null) SceneBuilder(name);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene table.");
            if (SceneLoaded != null) SceneLoaded(name);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, as the player does when it closes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.destroyed) Messages.Call(mb, "OnApplicationQuit", null);
            }
            QuitRequested = true;
        }
    }
}
