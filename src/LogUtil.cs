using UnityEngine;

/// <summary>
/// Logging for the whole program: the parts are joined with spaces and written through Debug.
/// </summary>
public static class LogUtil
{
    public static void Log(params object[] parts)
    {
        Debug.Log(Join(parts));
    }

    public static void LogWarning(params object[] parts)
    {
        Debug.LogWarning(Join(parts));
    }

    public static void LogError(params object[] parts)
    {
        Debug.LogError(Join(parts));
    }

    static string Join(object[] parts)
    {
        return parts == null ? "null" : string.Join(" ", System.Array.ConvertAll(parts, p => p == null ? "null" : p.ToString()));
    }
}
