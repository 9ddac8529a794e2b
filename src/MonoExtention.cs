/*
 * Extension helpers for GameObject and Transform. ActiveObj logs a warning and returns on null,
 * and calls SetActive only when the state differs.
 */
using DG.Tweening;
using UnityEngine;

public static class MonoExtention
{
    #region GameObject

    public static void ActiveObj(this GameObject go, bool active)
    {
        if (null == go)
        {
            LogUtil.LogWarning("GameObject is null!");
            return;
        }

        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void ActiveObj(this Transform obj, bool active)
    {
        if (null == obj)
        {
            LogUtil.LogWarning("Transform is null!");
            return;
        }

        if (obj.gameObject.activeSelf != active)
        {
            obj.gameObject.SetActive(active);
        }
    }

    public static void SetParentObj(this Transform obj, Transform parent)
    {
        // No null check here, unlike ActiveObj; the local values are reset after reparenting so
        // the child sits exactly at the parent's origin with unit scale.
        obj.SetParent(parent);

        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.identity;
        obj.localScale = Vector3.one;
    }
    #endregion
}
