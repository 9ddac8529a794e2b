using UnityEngine;

/// <summary>
/// Measures the frame rate and how long playback has spent loading, for the play statistics.
/// </summary>
public class LogFps : Singleton<LogFps>
{
    /// <summary>
    /// Frames per second over the last whole second of real time.
    /// </summary>
    public float fps;

    /// <summary>
    /// Set once the first frame is shown, so only loading during playback is counted.
    /// </summary>
    public bool isCanKeep;

    private int frames;
    private float frameTime;
    private bool isKeeping;
    private float loadingTime;

    void Update()
    {
        frames++;
        frameTime += Time.unscaledDeltaTime;
        if (frameTime >= 1f)
        {
            fps = frames / frameTime;
            frames = 0;
            frameTime = 0f;
        }
        if (isKeeping)
        {
            loadingTime += Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// The loading time counted since StartKeepTimer, in milliseconds.
    /// </summary>
    public float GetTimer()
    {
        return loadingTime * 1000f;
    }

    public void StartKeepTimer()
    {
        loadingTime = 0f;
        isCanKeep = true;
    }

    /// <summary>
    /// The timer runs while the loading panel is shown.
    /// </summary>
    public void KeepTimer(bool isLoading)
    {
        isKeeping = isCanKeep && isLoading;
    }
}
