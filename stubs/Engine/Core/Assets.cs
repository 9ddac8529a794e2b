// Stand-in for Resources, textures, sprites and text assets. Prefabs and art are not written:
// a prefab loads as a blank placeholder object and a texture as a blank texture; text assets are read
// from the Resources folder shipped beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load tries text files first, then textures, and otherwise builds and caches one
    /// placeholder GameObject per path, shaped by an optional .layout file. Texture2D takes only
    /// its size from a PNG or JPEG header and never decodes pixels.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Keeps the encoded bytes and the PNG or JPEG size read from them.</summary>
    public sealed class Texture2D : Texture
    {
        byte[] data = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public byte[] EncodeToPNG()
        {
            // Returns the bytes last given to LoadImage unchanged, which may be JPEG or empty,
            // where Unity encodes the texture's pixels as a new PNG.
            return data;
        }

        public bool LoadImage(byte[] bytes)
        {
            data = bytes ?? new byte[0];
            int w, h;
            if (!ReadSize(data, out w, out h))
            {
                width = height = 8;
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        internal static bool ReadSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return true;
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) return false;
                    byte marker = b[i + 1];
                    int len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (b[i + 5] << 8) | b[i + 6];
                        w = (b[i + 7] << 8) | b[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : string.Empty };
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            // Re-encodes the text as UTF-8, where Unity gives the file's raw bytes. For binary
            // .bytes files these differ, because the file was read as text.
            get { return System.Text.Encoding.UTF8.GetBytes(content); }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv" })
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                if (type == typeof(TextAsset)) return null;
            }
            if (typeof(Texture).IsAssignableFrom(type))
            {
                // Every texture request gets a new blank 2x2 texture, even for a path with no
                // asset, where Unity returns null.
                return new Texture2D(2, 2) { name = Path.GetFileName(path) };
            }
            GameObject prefab;
            // Any other type gets the cached placeholder even when no file exists at the path,
            // where Unity returns null.
            if (!prefabs.TryGetValue(path, out prefab) || prefab.destroyed)
            {
                prefab = new GameObject(Path.GetFileName(path), true);
                prefab.isPlaceholder = true;
                string layout = Path.Combine(Folder, path + ".layout");
                if (File.Exists(layout)) ApplyLayout(prefab, File.ReadAllLines(layout));
                prefabs[path] = prefab;
            }
            return prefab;
        }

        /// <summary>A prefab's layout, where one ships, lists child paths in the prefab's order, one a line:
        /// "-" before a path makes the object start inactive, "+" makes its Toggle start on, ": Type, Type"
        /// after it adds components, "> Child, Child" shows those children while the pointer is over it
        /// (the prefab's EventTrigger), "@ X" places it at local x = X (e.g. a guide's next page waiting
        /// beside the screen). "{0..3}" in a line repeats it for each number.</summary>
        static void ApplyLayout(GameObject prefab, string[] lines)
        {
            foreach (string raw in lines)
            {
                string trimmed = raw.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                foreach (string line in Expand(trimmed)) ApplyLine(prefab, line);
            }
        }

        static IEnumerable<string> Expand(string line)
        {
            int open = line.IndexOf('{');
            if (open < 0)
            {
                yield return line;
                yield break;
            }
            int close = line.IndexOf('}', open);
            string[] range = line.Substring(open + 1, close - open - 1).Split(new[] { ".." }, StringSplitOptions.None);
            for (int i = int.Parse(range[0]); i <= int.Parse(range[1]); i++)
            {
                foreach (string expanded in Expand(line.Substring(0, open) + i + line.Substring(close + 1))) yield return expanded;
            }
        }

        static void ApplyLine(GameObject prefab, string line)
        {
            bool inactive = line.StartsWith("-");
            bool on = line.StartsWith("+");
            if (inactive || on) line = line.Substring(1).Trim();
            string[] at = line.Split('@');
            line = at[0];
            string[] hover = line.Split('>');
            string[] parts = hover[0].Split(':');
            Transform t = prefab.transform.Find(parts[0].Trim());
            if (parts.Length > 1)
            {
                foreach (string typeName in parts[1].Split(','))
                {
                    Type type = FindComponentType(typeName.Trim());
                    if (type == null) throw new UnityException("Unknown component " + typeName + " in layout of " + prefab.name);
                    t.gameObject.GetComponent(type);
                }
            }
            if (hover.Length > 1)
            {
                EventSystems.EventTrigger trigger = t.gameObject.GetComponent<EventSystems.EventTrigger>();
                foreach (string child in hover[1].Split(','))
                {
                    trigger.Reveal(child.Trim());
                }
            }
            if (at.Length > 1) t.localPosition = new Vector3(float.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture), t.localPosition.y, t.localPosition.z);
            if (on) t.gameObject.GetComponent<UI.Toggle>().SetIsOnWithoutNotify(true);
            if (inactive) t.gameObject.SetActive(false);
        }

        static Type FindComponentType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                foreach (Type t in a.GetExportedTypes())
                {
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
                }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
