// Stand-in for the game engine (UnityEngine): assets and storage: textures (through System.Drawing), materials,
// text assets, audio clips, Resources, PlayerPrefs, SystemInfo and WWWForm. Not the real engine.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Pixels kept as ARGB, rows from the bottom as in the engine.</summary>
    public class Texture2D : Texture
    {
        int[] argb;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            argb = new int[width * height];
        }

        /// <summary>Decodes PNG/JPG bytes and takes the image's size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (var bmp = new Bitmap(new MemoryStream(data)))
                {
                    int w = bmp.Width, h = bmp.Height;
                    var px = new int[w * h];
                    var bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    for (int y = 0; y < h; y++) Marshal.Copy(bd.Scan0 + bd.Stride * (h - 1 - y), px, y * w, w);
                    bmp.UnlockBits(bd);
                    width = w; height = h; argb = px;
                }
                return true;
            }
            catch (Exception e) { Debug.LogError("Texture2D.LoadImage: " + e.Message); return false; }
        }

        /// <summary>There is no screen: the area read is filled with opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) argb[(destY + y) * width + destX + x] = unchecked((int)0xFF000000);
        }

        /// <summary>
        /// Unity uploads changed pixels to the GPU here; this stub keeps no GPU copy, so Apply does
        /// nothing, and pixels can be read back whether or not it was called.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Unlike Unity, where the texture's wrap mode clamps or repeats out-of-range coordinates,
        /// an x or y outside the texture is not handled here: it reads from another row or throws.
        /// </summary>
        public Color32 GetPixel32(int x, int y)
        {
            int c = argb[y * width + x];
            return new Color32((byte)(c >> 16), (byte)(c >> 8), (byte)c, (byte)(c >> 24));
        }

        public byte[] EncodeToPNG()
        {
            using (var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            using (var ms = new MemoryStream())
            {
                var bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < height; y++) Marshal.Copy(argb, y * width, bd.Scan0 + bd.Stride * (height - 1 - y), width);
                bmp.UnlockBits(bd);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Reads Engine.ResourcesRoot: a file's name without extension is its resource name.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" }, sounds = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        static string Kind(string file)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            return images.Contains(ext) ? "image" : sounds.Contains(ext) ? "sound" : "text";
        }
        static string Wanted(Type type) =>
            typeof(Texture).IsAssignableFrom(type) ? "image" : typeof(AudioClip).IsAssignableFrom(type) ? "sound" : type == typeof(TextAsset) ? "text" : null;

        /// <summary>A missing path gives null. A TextAsset may be any file (its bytes), preferring non-media files.</summary>
        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(Engine.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).ToList();
            var want = Wanted(type);
            var file = want == null ? files.FirstOrDefault() : files.FirstOrDefault(f => Kind(f) == want) ?? (want == "text" ? files.FirstOrDefault() : null);
            return file == null ? null : Make(file, want ?? Kind(file));
        }

        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Engine.ResourcesRoot, path);
            if (!Directory.Exists(dir)) return new Object[0];
            var want = Wanted(type);
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta") && (want == null || Kind(f) == want))
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => Make(f, want ?? Kind(f))).ToArray();
        }

        static Object Make(string file, string kind)
        {
            var key = kind + "|" + file;
            if (cache.TryGetValue(key, out var o)) return o;
            var name = Path.GetFileNameWithoutExtension(file);
            if (kind == "image") { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(File.ReadAllBytes(file)); o = t; }
            else if (kind == "sound") o = new AudioClip { name = name };
            else o = new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
            return cache[key] = o;
        }

        /// <summary>
        /// This does nothing and returns nothing, while Unity frees assets that nothing references
        /// and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Kept in memory; the host loads and saves them through Engine.LoadPrefs/SavePrefs.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> data = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => data[key] = value;
        public static void SetFloat(string key, float value) => data[key] = value;
        public static void SetString(string key, string value) => data[key] = value ?? "";
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static void DeleteAll() => data.Clear();

        // File: one entry a line, "i|f|s <tab> key <tab> value", with \ \t \n \r escaped.
        internal static void Load(string path)
        {
            data.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), val = Unescape(p[2]);
                var inv = CultureInfo.InvariantCulture;
                if (p[0] == "i") data[key] = int.Parse(val, inv);
                else if (p[0] == "f") data[key] = float.Parse(val, inv);
                else data[key] = val;
            }
        }

        internal static void Save(string path)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            var sb = new StringBuilder();
            foreach (var kv in data)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
            }
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    /// <summary>The same values from run to run: the id comes from /etc/machine-id.</summary>
    public static class SystemInfo
    {
        static string id;
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    try { id = File.ReadAllText("/etc/machine-id").Trim(); } catch (Exception) { }
                    if (string.IsNullOrEmpty(id)) id = "5f3c1a7e9b2d4c6e8a0b1c2d3e4f5a6b";
                }
                return id;
            }
        }
        /// <summary>
        /// These are fixed values here; Unity reports the running device's model and graphics IDs.
        /// </summary>
        public static string deviceModel => "Stand-in PC";
        public static int graphicsDeviceID => 1;
        public static int graphicsDeviceVendorID => 1;
    }

    /// <summary>Form data for a post; Fields and Files let a stand-in read it back.</summary>
    public class WWWForm
    {
        public sealed class Binary
        {
            public string name, fileName, mimeType;
            public byte[] data;
        }
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        public readonly List<Binary> Files = new List<Binary>();
        /// <summary>
        /// A repeated field name replaces the earlier value here, while Unity's WWWForm keeps every
        /// field that is added, repeats included.
        /// </summary>
        public void AddField(string fieldName, string value) => Fields[fieldName] = value ?? "";
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            Files.Add(new Binary { name = fieldName, data = contents, fileName = fileName, mimeType = mimeType });
    }
}
