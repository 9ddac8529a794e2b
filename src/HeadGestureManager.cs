/*
 * Relays nod and shake gestures to any handlers attached to OnNod and OnShake, but only while
 * EnableHeadGesture has switched it on; Awake publishes the most recently woken instance through
 * the static Instance field.
 */
using System;
using UnityEngine;

public class HeadGestureManager : MonoBehaviour
{
    //单例
    public static HeadGestureManager Instance;
    //头部晃动动作
    public Action OnNod;
    public Action OnShake;
    //开启功能
    private bool enable = false;
    void Awake()
    {
        Instance = this;
    }
    ///<summary>
    ///点头
    ///</summary>
    private void HeadFullNod(int fullNods)
    {
        // The gesture counts are ignored, and while disabled the attached handlers stay attached
        // but are not called.
        if (!enable) return;
        //触发事件
        if (OnNod != null)
        {
            OnNod();
        }
    }

    ///<summary>
    ///摇头
    ///</summary>
    private void HeadFullShake(int fullShakes)
    {
        if (!enable) return;
        //触发事件
        if (OnShake != null)
        {
            OnShake();
        }
    }

    /// <summary>
    /// 开启或关闭头部晃动功能
    /// </summary>
    /// <param name="enable"></param>
    public void EnableHeadGesture(bool enable)
    {
        this.enable = enable;
    }
}
