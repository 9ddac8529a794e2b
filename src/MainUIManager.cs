using Galrinex.VrPlayer.Internal;
using UnityEngine;

/// <summary>
/// The start of the menu scene MainUI: builds the UI root and the VR rig, starts the shared
/// managers, connects the room socket once per run with the signed-in user, then shows the
/// floating page and the home menu.
/// </summary>
public class MainUIManager : MonoBehaviour
{
    /// <summary>
    /// The socket stays connected across scenes, so it is opened on the first start only.
    /// </summary>
    private static bool socketStarted;

    void Start()
    {
        UIRoot.IsCurvedUI = true;
        UIRoot root = Singleton<UIRoot>.Instance;
        UIRoot.ActiveEventSystem(true);
        BaseVRModule vrModule = BaseVRModule.SetupVRModule();
        vrModule.SetActive(true);
        vrModule.EnableVR(true);
        // Made here so the Escape key, scene changes and requests work from the first frame.
        InputManager input = Singleton<InputManager>.Instance;
        SceneController scenes = Singleton<SceneController>.Instance;
        NetworkManager network = Singleton<NetworkManager>.Instance;
        if (!socketStarted)
        {
            socketStarted = true;
            // The native layer delivers socket messages to the object named "Singleton".
            new GameObject("Singleton").AddComponent<MsgRecevier>();
            // The login reply handler must be registered before the socket connects.
            CinemaLoginProxy login = CinemaLoginProxy.Instance;
            network.ConnectSocket();
        }
        UIManager.ShowPage<FollowPage>();
        UIManager.ShowPage<HomeMenuPage>();
    }
}
