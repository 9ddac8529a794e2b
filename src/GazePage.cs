/*
 * Runs a head-gaze reticle and a dwell click for the unlock-view button. Refresh starts
 * TriggerButton on UIRoot; each frame it casts a ray from the head, places the reticle two units
 * along it, fires the button after one second of steady gaze, and fades the button while the
 * reticle stays hidden. Awake looks the button up by a scene-specific path, and the loop takes it
 * from the hit object when the field is null.
 */
using System.Collections;
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GazePage : UIPage
{
    Image gazeImg;
    Transform gazeObj;
    /// <summary>
    /// Seconds of continuous gaze on BtnUnlockView; reset whenever the ray leaves it or a click
    /// fires.
    /// </summary>
    float clickTime;
    bool isShowGaze = false;
    float gazeTime;
    /// <summary>
    /// Seconds of hidden-reticle time over which the button fades from opaque to transparent.
    /// </summary>
    float fadeTime = 15f;
    Button btnUnlockView;
    Color unlockBtnColor = Color.white;
    public GazePage() : base(UIType.Root3D, UIMode.DoNothing)
    {
        uiPath = "UIPrefabs/GazePage";
    }
    public override void Awake(GameObject go)
    {
        gazeImg = go.transform.Find("GazeCircle").GetComponent<Image>();
        gazeObj = go.transform.FindChild("GazeCircle");
        Transform root = Singleton<UIRoot>.Instance.gameObject.transform.FindChild("WorldRoot");
        string sceneName = SceneManager.GetActiveScene().name;
        if (string.Equals(sceneName, "Cinema"))
        {
            btnUnlockView = root.FindChild("PlayerCinemaPage(Clone)/BtnUnlockView").GetComponent<Button>();
        }
        else
        {
            btnUnlockView = root.FindChild("PlayerLiveCinemaPage(Clone)/Root/CenterAxisPanel/UnlockPanel/BtnUnlockView").GetComponent<Button>();
        }

    }
    public override void Refresh()
    {
        // The coroutine runs on UIRoot, so it outlives this page object; Hide stops it by clearing
        // isTriggering, and a new Refresh stops the previous one so only one loop runs.
        if (null != triggerLoop)
        {
            Singleton<UIRoot>.Instance.StopCoroutine(triggerLoop);
        }
        triggerLoop = Singleton<UIRoot>.Instance.StartCoroutine(TriggerButton());
    }
    public override void Hide()
    {
        isTriggering = false;
        base.Hide();
    }
    bool isTriggering;
    Coroutine triggerLoop;
    IEnumerator TriggerButton()
    {
        isTriggering = true;

        while (isTriggering)
        {
            Vector3 headPos = GvrViewer.Instance.HeadPose.Position;

            Quaternion headOrientation = GvrViewer.Instance.HeadPose.Orientation;
            Vector3 direction = headOrientation * Vector3.forward;
            // Keeps only the head's pitch: a head turned 90° left and tilted 30° up gives
            // direction.y 0.5, a pitch of 30° and rayDir (0, 0.5, 0.866), still facing world
            // forward.
            float devicePitch = Mathf.Rad2Deg * Mathf.Asin(direction.y);
            Vector3 rayDir = Quaternion.AngleAxis(-devicePitch, Vector3.right) * Vector3.forward;
            Ray ray = new Ray(headPos, rayDir);

            gazeObj.transform.position = headPos + 2 * rayDir;
            Debug.DrawRay(ray.origin, rayDir * 100.0f);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Hits on objects whose names end in "Screen" hide the reticle; other hits and
                // misses show it.
                isShowGaze = !hit.transform.name.EndsWith("Screen");
                if (hit.transform.name.Equals("BtnUnlockView"))
                {
                    if (null == btnUnlockView)
                    {
                        btnUnlockView = hit.transform.GetComponent<Button>();
                    }
                    PointerEventData eventData = new PointerEventData(EventSystem.current);
                    btnUnlockView.image.sprite = btnUnlockView.spriteState.pressedSprite;
                    clickTime += Time.deltaTime;
                    // At one second the click fires and the timer resets, so holding the gaze
                    // clicks again every second.
                    if (clickTime >= 1f)
                    {
                        hit.transform.GetComponent<Button>().OnPointerClick(eventData);
                        clickTime = 0;
                        isShowGaze = false;
                    }
                }
                else
                {
                    clickTime = 0;
                    if (null != btnUnlockView)
                    {
                        btnUnlockView.image.sprite = btnUnlockView.spriteState.highlightedSprite;
                    }
                }
            }
            else
            {
                clickTime = 0;
                isShowGaze = true;
                if (null != btnUnlockView)
                {
                    btnUnlockView.image.sprite = btnUnlockView.spriteState.highlightedSprite;
                }
            }

            if (isShowGaze)
            {
                gazeTime = 0f;
            }
            else
            {
                gazeTime += Time.deltaTime;
            }
            if (null != btnUnlockView)
            {

                // Alpha falls linearly with hidden time: after 7.5 s of 15 it is 0.5; showing the
                // reticle resets gazeTime and restores full opacity.
                unlockBtnColor.a = 1f - gazeTime / fadeTime;
                btnUnlockView.image.color = unlockBtnColor;
            }
            gazeObj.ActiveObj(isShowGaze);
            // The reticle ring fills in step with the one-second dwell, so 0.4 s of gaze gives a
            // fill of 0.4.
            gazeImg.fillAmount = Mathf.Clamp01(clickTime / 1f);

            yield return null;
        }
    }

    /// <summary>
    /// Changes the button's active state only when it differs from the requested one.
    /// </summary>
    private void ActiveUnlockBtn(bool active)
    {
        if (null != btnUnlockView && btnUnlockView.gameObject.activeSelf != active)
        {
            btnUnlockView.gameObject.SetActive(active);
        }
    }
}
