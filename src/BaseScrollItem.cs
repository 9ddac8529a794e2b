using UnityEngine;

/// <summary>
/// A row of a scrolling list; the list calls Init once the row's object exists.
/// </summary>
public class BaseScrollItem : MonoBehaviour
{
    public virtual void Init()
    {
    }
}
