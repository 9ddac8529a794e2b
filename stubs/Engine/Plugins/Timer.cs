// Stand-in for the UnityTimer plug-in's Timer: callbacks after a duration of game time (or unscaled
// time), optionally looped, ticked each frame; cancelled with its owner when an owner is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    static readonly List<Timer> timers = new List<Timer>();
    static bool hooked;

    readonly Action onComplete;
    readonly Action<float> onUpdate;
    readonly bool usesRealTime;
    readonly MonoBehaviour owner;
    readonly bool hasOwner;
    float elapsed;
    bool paused;
    bool cancelled;

    public float duration { get; private set; }
    public bool isLooped { get; set; }
    public bool isCompleted { get; private set; }

    public bool isCancelled
    {
        get { return cancelled; }
    }

    public bool isPaused
    {
        get { return paused; }
    }

    public bool isDone
    {
        get { return isCompleted || cancelled || (hasOwner && owner == null); }
    }

    Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, bool usesRealTime, MonoBehaviour owner)
    {
        this.duration = duration;
        this.onComplete = onComplete;
        this.onUpdate = onUpdate;
        this.isLooped = isLooped;
        this.usesRealTime = usesRealTime;
        this.owner = owner;
        hasOwner = owner != null;
    }

    public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null, bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
    {
        if (!hooked)
        {
            hooked = true;
            EngineLoop.Ticked += Tick;
        }
        Timer t = new Timer(duration, onComplete, onUpdate, isLooped, useRealTime, autoDestroyOwner);
        timers.Add(t);
        return t;
    }

    public static void Cancel(Timer timer)
    {
        if (timer != null) timer.Cancel();
    }

    public void Cancel()
    {
        cancelled = true;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public float GetTimeElapsed()
    {
        return elapsed;
    }

    public float GetTimeRemaining()
    {
        return duration - elapsed;
    }

    static void Tick()
    {
        foreach (Timer t in timers.ToArray())
        {
            t.Update();
            if (t.isDone) timers.Remove(t);
        }
    }

    void Update()
    {
        if (isDone || paused) return;
        elapsed += usesRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (onUpdate != null) Guard(() => onUpdate(elapsed));
        if (elapsed < duration || isDone) return;
        if (onComplete != null) Guard(onComplete);
        if (isLooped) elapsed -= duration;
        else isCompleted = true;
    }

    /// <summary>
    /// Callback exceptions are logged and the other timers still tick; the plug-in calls callbacks
    /// unguarded.
    /// </summary>
    static void Guard(Action a)
    {
        try
        {
            a();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
