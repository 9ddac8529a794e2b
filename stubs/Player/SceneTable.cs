// Stand-in for the Unity scenes, which are not written: each scene name maps to the start
// MonoBehaviour(s) the scene holds, plus blank placeholders for the scene objects that code finds by
// name or that the scene wires into its components.
using RenderHeads.Media.AVProVideo;
using UnityEngine;

namespace VrPlayer.Player
{
    public static class SceneTable
    {
        /// <summary>The phone's portrait app: loading it ends the Unity part of the run.</summary>
        public const string PortraitApp = "Start";

        public static void Build(string scene)
        {
            switch (scene)
            {
                case "MainUI":
                    new GameObject("MainUIManager").AddComponent<MainUIManager>();
                    break;
                case "VRPlayer":
                case "Cinema":
                    new GameObject("MediaPlayerManager").AddComponent<MediaPlayerManager>();
                    break;
                case "LiveCinema":
                    new GameObject("LiveMediaPlayerManager").AddComponent<LiveMediaPlayerManager>();
                    break;
                case "InteractiveVideo":
                    BuildInteractive();
                    break;
                case PortraitApp:
                    break;
                default:
                    Debug.LogError("Scene '" + scene + "' is not in the build.");
                    break;
            }
        }

        /// <summary>The interactive-video scene: the head carries the gesture components and the
        /// type-writer text; the manager plays its own MediaPlayer over a backdrop holding its panels,
        /// and the scene starts the video once it has started.</summary>
        static void BuildInteractive()
        {
            GameObject head = BaseVRModule.SetupVRModule().HeadObj.gameObject;
            head.AddComponent<AudioSource>();
            head.AddComponent<HeadGestureManager>();
            head.AddComponent<HeadGestureDetect>();
            new GameObject("TypeWriter").transform.SetParent(head.transform, false);
            GameObject manager = new GameObject("InteractivePlayerManager");
            manager.AddComponent<MediaPlayer>().m_AutoOpen = false;
            InteractivePlayerManager interactive = manager.AddComponent<InteractivePlayerManager>();
            interactive.blackBackGround = EngineLoop.Placeholder("BlackBackGround");
            manager.AddComponent<SceneStart>().onStart = interactive.Play;
        }
    }

    /// <summary>A scene's start event: calls what the scene wired to it once the scene has started.</summary>
    public class SceneStart : MonoBehaviour
    {
        public System.Action onStart;

        void Start()
        {
            if (onStart != null) onStart();
        }
    }
}
