using System;
using UnityEngine;

/// <summary>
/// Turns the Escape (Android back) key into OnEscapeClick, which the open pages subscribe to.
/// </summary>
public class InputManager : Singleton<InputManager>
{
    public static event Action OnEscapeClick;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnEscapeClick != null)
        {
            OnEscapeClick();
        }
    }
}
