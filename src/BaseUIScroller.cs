using UnityEngine;

/// <summary>
/// Base of the scrolling lists of the live cinema.
/// </summary>
public class BaseUIScroller : MonoBehaviour
{
}
