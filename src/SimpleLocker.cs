/// <summary>
/// Single on/off flag: Lock sets it, UnLock clears it, and repeated locks are not counted.
/// </summary>
public class SimpleLocker
{
    bool locked = false;
    public void Lock()
    {
        locked = true;
    }
    public bool IsLock()
    {
        return locked;
    }
    public void UnLock()
    {
        locked = false;
    }
}
