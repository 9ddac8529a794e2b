/*
 * Tracks locked keys in a plain list that allows duplicates.
 */
using System;
using System.Collections.Generic;

public class Locker<T> {
    List<T> lockKeys = new List<T>();
    public void Lock(T key)
    {
        lockKeys.Add(key);
    }
    public bool IsLock(T key)
    {
        return lockKeys.Contains(key);
    }
    public void UnLock(T key)
    {
        // Removes one occurrence only, so a key locked twice stays locked until it is unlocked
        // twice.
        lockKeys.Remove(key);
    }
    public bool HasLock()
    {
        return lockKeys.Count > 0;
    }
}
