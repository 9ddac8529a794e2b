// Stand-in for the Google VR SDK's viewer, head pose and gaze input: there is no headset here, so the
// head stays where Recenter puts it and VR mode is a flag the program switches.
using UnityEngine;
using UnityEngine.EventSystems;

public class Pose3D
{
    public Pose3D()
    {
        Orientation = Quaternion.identity;
    }

    public Pose3D(Vector3 position, Quaternion orientation)
    {
        Position = position;
        Orientation = orientation;
    }

    public Vector3 Position { get; protected set; }
    public Quaternion Orientation { get; protected set; }
}

public class GvrViewer : MonoBehaviour
{
    static GvrViewer instance;

    public static GvrViewer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("GvrViewerMain");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<GvrViewer>();
            }
            return instance;
        }
    }

    public bool VRModeEnabled { get; set; }

    public Pose3D HeadPose { get; private set; } = new Pose3D();

    public int RecenterCount { get; private set; }

    public void Recenter()
    {
        HeadPose = new Pose3D(HeadPose.Position, Quaternion.identity);
        RecenterCount++;
        Debug.Log("GvrViewer: view recentered");
    }
}

public interface IGvrGazePointer
{
    void OnGazeEnabled(Camera camera, GameObject targetObject);
    void OnGazeDisabled();
}

public class GazeInputModule : BaseInputModule
{
    public static IGvrGazePointer gazePointer;
}
