using Galrinex.VrPlayer.Internal;
using UnityEngine;

/// <summary>
/// Where the head is and which way it looks.
/// </summary>
public class HeadPose
{
    public Vector3 position;
    public Quaternion orientation;
}

/// <summary>
/// The VR camera rig of the current scene (Cardboard/CardboardMain/Head with the eye cameras and
/// the gaze reticle) and the switches of the headset view: VR (two eyes) or phone view, gyro or
/// drag control, locked view.
/// </summary>
public class BaseVRModule
{
    private static BaseVRModule module;

    private GameObject rig;
    private Camera[] cameras;
    private bool gyroEnabled = true;

    public Transform HeadObj { get; private set; }
    public Transform GazeObj { get; private set; }

    /// <summary>
    /// Returns the module, building the rig first when this scene has none yet.
    /// </summary>
    public static BaseVRModule SetupVRModule()
    {
        if (module == null)
        {
            module = new BaseVRModule();
        }
        if (module.rig == null)
        {
            module.CreateRig();
        }
        return module;
    }

    void CreateRig()
    {
        rig = new GameObject("Cardboard");
        Transform main = AddChild(rig.transform, "CardboardMain");
        HeadObj = AddChild(main, "Head");
        Transform camera = AddChild(HeadObj, "Main Camera");
        Transform left = AddChild(camera, "Main Camera Left");
        Transform right = AddChild(camera, "Main Camera Right");
        cameras = new Camera[]
        {
            camera.gameObject.AddComponent<Camera>(),
            left.gameObject.AddComponent<Camera>(),
            right.gameObject.AddComponent<Camera>()
        };
        GazeObj = AddChild(camera, "GvrReticle");
        GazeObj.localPosition = new Vector3(0, 0, 2f);
    }

    static Transform AddChild(Transform parent, string name)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent, false);
        return child;
    }

    public HeadPose GetHeadPose()
    {
        HeadPose pose = new HeadPose();
        pose.position = HeadObj.position + GvrViewer.Instance.HeadPose.Position;
        pose.orientation = GvrViewer.Instance.HeadPose.Orientation;
        return pose;
    }

    /// <summary>
    /// True shows the two-eye headset view, false the single phone view.
    /// </summary>
    public void EnableVR(bool enable)
    {
        GvrViewer.Instance.VRModeEnabled = enable;
    }

    public bool IsVRMode()
    {
        return GvrViewer.Instance.VRModeEnabled;
    }

    /// <summary>
    /// True turns the view with the phone's gyroscope, false with a finger drag.
    /// </summary>
    public void EnableGyro(bool enable)
    {
        gyroEnabled = enable;
    }

    public void SetActive(bool active)
    {
        rig.SetActive(active);
    }

    /// <summary>
    /// True clears the cameras to a solid colour instead of drawing the skybox.
    /// </summary>
    public void ClearSkybox(bool clear)
    {
        foreach (Camera c in cameras)
        {
            c.clearFlags = clear ? CameraClearFlags.SolidColor : CameraClearFlags.Skybox;
        }
    }

    public void SetPosition(Vector3 position)
    {
        rig.transform.position = position;
    }

    /// <summary>
    /// A locked view keeps the UI where the head looked and lets the gaze press buttons.
    /// </summary>
    public void LockView(bool locked)
    {
        UIRoot.LockYaw = locked;
    }
}
