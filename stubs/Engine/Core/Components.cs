// Stand-in for the engine components the code adds or reads: cameras, canvases, audio, keyboard events.
namespace UnityEngine
{
    /// <summary>
    /// These components only hold their settings and render or play nothing. KeyboardEvent maps one
    /// character to its lower-case KeyCode, and any other name to the matching KeyCode, or the
    /// default KeyCode when none matches.
    /// </summary>
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = Color.black;
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public bool pixelPerfect { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
    }

    public sealed class Event
    {
        public KeyCode keyCode { get; private set; }
        public char character { get; private set; }

        /// <summary>Parses a key name such as "a" or "backspace" into a keyboard event.</summary>
        public static Event KeyboardEvent(string key)
        {
            Event e = new Event();
            if (key.Length == 1)
            {
                e.character = key[0];
                e.keyCode = (KeyCode)char.ToLowerInvariant(key[0]);
            }
            else
            {
                KeyCode code;
                System.Enum.TryParse(key, true, out code);
                e.keyCode = code;
            }
            return e;
        }
    }
}
