// Stand-in for Unity's yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Finished
        {
            get { return done || stopped; }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Fixed at true and 1 in this stub, while in Unity they follow the operation until it
        /// finishes.
        /// </summary>
        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }
    }

    /// <summary>Game time: each frame of EngineLoop advances it by a fixed step.</summary>
    public class Time
    {
        internal static float now;
        internal static float unscaledNow;
        internal static float step = EngineLoop.FrameStep;
        internal static int frames;

        public static float time { get { return now; } }
        public static float deltaTime { get { return step * timeScale; } }
        public static float unscaledDeltaTime { get { return step; } }
        public static float unscaledTime { get { return unscaledNow; } }
        /// <summary>
        /// Setting it does nothing here and it reads the frame step, while in Unity it can be set
        /// and is separate from the frame rate.
        /// </summary>
        public static float fixedDeltaTime { get { return step; } set { } }
        /// <summary>
        /// Advanced with the game frames here, unlike Unity, which reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledNow; } }
        public static float timeSinceLevelLoad { get { return now - EngineLoop.levelLoadedAt; } }
        public static int frameCount { get { return frames; } }
        public static float timeScale { get; set; } = 1f;
    }
}
