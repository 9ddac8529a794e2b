using UnityEngine;

/// <summary>
/// One instance per type, made on first access: an existing one in the scene is used, otherwise a
/// GameObject named after the type is created for it. The object belongs to the scene unless the
/// subclass keeps it with DontDestroyOnLoad.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // AddComponent runs Awake at once, so instance is already set while Awake runs.
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
