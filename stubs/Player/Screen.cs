// Stand-in for the player's screen: prints what is shown (the active UI objects with their texts and
// states, the video playing) and finds an object by the path a user types.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VrPlayer.Player
{
    public static class Screen
    {
        static readonly string[] UiRoots = { "Root2D/FixedRoot", "Root2D/NormalRoot", "Root2D/PopupRoot", "WorldRoot", "Fixed3DRoot", "Follow3DRoot" };

        /// <summary>Pages (the children of UIRoot's roots), then the scene's own placeholder objects.</summary>
        static IEnumerable<GameObject> Tops()
        {
            foreach (GameObject root in EngineLoop.RootObjects())
            {
                if (!root.activeInHierarchy) continue;
                if (root.name == "UIRoot")
                {
                    foreach (string r in UiRoots)
                    {
                        Transform t = Child(root.transform, r);
                        if (t == null) continue;
                        foreach (Transform page in t)
                        {
                            if (page.gameObject.activeInHierarchy) yield return page.gameObject;
                        }
                    }
                }
                else if (EngineLoop.IsPlaceholder(root))
                {
                    yield return root;
                }
            }
        }

        static Transform Child(Transform t, string path)
        {
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t)
                {
                    if (c.name == part && (next == null || !next.gameObject.activeInHierarchy)) next = c;
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public static string Print()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene ").Append(SceneManager.GetActiveScene().name);
            sb.Append(" | view ").Append(GvrViewer.Instance.VRModeEnabled ? "vr" : "phone").AppendLine();
            foreach (MediaPlayer mp in Object.FindObjectsOfType<MediaPlayer>())
            {
                if (string.IsNullOrEmpty(mp.m_VideoPath)) continue;
                IMediaControl c = mp.Control;
                string state = c.IsFinished() ? "finished" : c.IsPlaying() ? "playing" : mp.VideoOpened ? "paused" : "closed";
                sb.AppendFormat("video {0} {1:F1}/{2:F1}s {3}{4}", mp.m_VideoPath, c.GetCurrentTimeMs() / 1000f,
                    mp.Info.GetDurationMs() / 1000f, state, c.IsMuted() ? " muted" : string.Empty).AppendLine();
            }
            foreach (GameObject root in EngineLoop.RootObjects())
            {
                RawImage screen = root.GetComponent<RawImage>();
                if (root.activeInHierarchy && screen != null && screen.texture != null) sb.Append("layout ").Append(root.name).AppendLine();
            }
            foreach (GameObject top in Tops())
            {
                sb.Append("== ").Append(top.name).AppendLine();
                Vector2 canvas = ScreenCanvas(top.transform);
                foreach (Transform child in top.transform) Describe(child, string.Empty, sb, Vector2.zero, canvas);
            }
            return sb.ToString();
        }

        /// <summary>The size of the screen-space canvas (UIRoot's Root2D) a page is on, or zero for the world-space ones.</summary>
        static Vector2 ScreenCanvas(Transform page)
        {
            for (Transform t = page.parent; t != null; t = t.parent)
            {
                if (t.name != "Root2D") continue;
                foreach (CanvasScaler scaler in t.GetComponents<CanvasScaler>()) return scaler.referenceResolution;
            }
            return Vector2.zero;
        }

        /// <summary>What is not seen though active: under a faded-out CanvasGroup, or (on the screen-space canvas)
        /// placed wholly beside the canvas, as a guide's next page waits until it slides in.</summary>
        static bool Unseen(Transform t, Vector2 offset, Vector2 canvas)
        {
            foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
            {
                if (group.alpha <= 0f) return true;
            }
            Vector2 size = ((RectTransform)t).sizeDelta;
            return canvas.x > 0f && (Mathf.Abs(offset.x) >= (canvas.x + size.x) / 2f || Mathf.Abs(offset.y) >= (canvas.y + size.y) / 2f);
        }

        static void Describe(Transform t, string prefix, StringBuilder sb, Vector2 offset, Vector2 canvas)
        {
            offset += (Vector2)t.localPosition;
            if (!t.gameObject.activeInHierarchy || Unseen(t, offset, canvas)) return;
            string path = prefix + t.name;
            string state = State(t.gameObject);
            if (state.Length > 0 || t.childCount == 0) sb.Append("  ").Append(path).Append(state).AppendLine();
            foreach (Transform c in t) Describe(c, path + "/", sb, offset, canvas);
        }

        static string State(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Component c in go.GetComponents<Component>())
            {
                Behaviour b = c as Behaviour;
                string off = b != null && !b.enabled ? " disabled" : string.Empty;
                if (c is Button) sb.Append(" [button" + off + "]");
                else if (c is Toggle) sb.Append(((Toggle)c).isOn ? " [on" + off + "]" : " [off" + off + "]");
                else if (c is Slider) sb.AppendFormat(" [slider {0:0.###}]", ((Slider)c).value);
                else if (c is Dropdown)
                {
                    Dropdown d = (Dropdown)c;
                    sb.AppendFormat(" [pick {0}: {1}]", d.value, string.Join(", ", d.options.Select(o => o.text)));
                }
                else if (c is InputField) sb.AppendFormat(" [input \"{0}\"]", ((InputField)c).text);
                else if (c is Text && !string.IsNullOrEmpty(((Text)c).text)) sb.AppendFormat(" \"{0}\"", ((Text)c).text.Replace("\n", "\\n"));
                else if (c is RawImage && ((RawImage)c).texture != null)
                {
                    Texture tex = ((RawImage)c).texture;
                    sb.AppendFormat(" [image {0}x{1}]", tex.width, tex.height);
                }
            }
            return sb.ToString();
        }

        /// <summary>Finds the active object at a path such as "HotPage/HotItem0/Image/BtnPlay": the first
        /// part names a page or scene object ("(Clone)" may be left out), the rest its children. Each
        /// active object on the way is passed to onTheWay before its children are looked at, as a
        /// pointer moving onto the target passes over them.</summary>
        public static GameObject Find(string path, System.Action<GameObject> onTheWay)
        {
            string[] parts = path.Split('/');
            foreach (GameObject top in Tops())
            {
                if (top.name != parts[0] && top.name != parts[0] + "(Clone)") continue;
                Transform t = top.transform;
                Vector2 canvas = ScreenCanvas(t), offset = Vector2.zero;
                for (int i = 1; t != null && i <= parts.Length; i++)
                {
                    if (i > 1) offset += (Vector2)t.localPosition;
                    if (!t.gameObject.activeInHierarchy || (i > 1 && Unseen(t, offset, canvas))) break;
                    onTheWay(t.gameObject);
                    if (i == parts.Length) return t.gameObject;
                    t = Child(t, parts[i]);
                }
            }
            return null;
        }
    }
}
