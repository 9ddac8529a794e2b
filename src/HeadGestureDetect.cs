using UnityEngine;

/// <summary>
/// Watches the head's rotation and tells HeadGestureManager on the same object about a nod (the
/// head pitched down and back up) or a shake (the head turned to one side, then to the other),
/// each swing at least SwingAngle degrees and answered within GestureTime seconds.
/// </summary>
public class HeadGestureDetect : MonoBehaviour
{
    private const float SwingAngle = 15f;
    private const float GestureTime = 1f;

    private Transform head;
    private float startPitch;
    private float startYaw;
    // When the start angles were taken, or when the head first swung out past SwingAngle.
    private float startTime;
    // The farthest swing away from the start angles so far: pitch down is positive.
    private float pitchSwing;
    private float yawSwing;

    void OnEnable()
    {
        head = BaseVRModule.SetupVRModule().HeadObj;
        Restart();
    }

    void Update()
    {
        float pitch = Mathf.DeltaAngle(startPitch, head.localEulerAngles.x);
        float yaw = Mathf.DeltaAngle(startYaw, head.localEulerAngles.y);
        if (pitchSwing >= SwingAngle && pitchSwing - pitch >= SwingAngle)
        {
            // Down and back up again.
            SendMessage("HeadFullNod", 1);
            Restart();
            return;
        }
        if (Mathf.Abs(yawSwing) >= SwingAngle && Mathf.Abs(yaw) >= SwingAngle && yaw * yawSwing < 0)
        {
            // To one side and over to the other.
            SendMessage("HeadFullShake", 1);
            Restart();
            return;
        }
        if (pitchSwing < SwingAngle && Mathf.Abs(yawSwing) < SwingAngle
            && (pitch >= SwingAngle || Mathf.Abs(yaw) >= SwingAngle))
        {
            startTime = Time.time;
        }
        if (pitch > pitchSwing)
        {
            pitchSwing = pitch;
        }
        if (Mathf.Abs(yaw) > Mathf.Abs(yawSwing))
        {
            yawSwing = yaw;
        }
        if (Time.time - startTime > GestureTime)
        {
            // A slow turn is no gesture: the start follows the head, and a swing out must be
            // answered within GestureTime.
            Restart();
        }
    }

    /// <summary>
    /// Takes the head's present rotation as the start of the next gesture.
    /// </summary>
    void Restart()
    {
        startPitch = head.localEulerAngles.x;
        startYaw = head.localEulerAngles.y;
        startTime = Time.time;
        pitchSwing = 0f;
        yawSwing = 0f;
    }
}
