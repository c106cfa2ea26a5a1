// Stand-in of the Unity 5 engine: WWW (real HTTP on a background task, file:// reads), textures and
// sprites (sizes read from PNG/JPEG, blank PNG encoding) and AssetBundles (a text listing of objects).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static List<WWW> s_Pending = new List<WWW>();
        static readonly HttpClient s_Http = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(60) };
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        CancellationTokenSource m_Cancel = new CancellationTokenSource();
        Texture2D m_Texture;
        AssetBundle m_Bundle;
        bool m_BundleRead;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            try
            {
                if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) { ReadFile(url); return; }
                HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, new Uri(url));
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (req.Content == null) continue;
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                s_Pending.Add(this);
                Task.Run(() => Send(req));
            }
            catch (Exception e) { Finish(e.Message); }
        }

        void Finish(string error) { m_Error = error; m_Done = true; }

        void ReadFile(string u)
        {
            string path = Uri.UnescapeDataString(u.Substring(5));
            if (path.StartsWith("//")) path = path.Substring(2);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            if (!File.Exists(path)) { Finish("Couldn't open file " + path); return; }
            m_Bytes = File.ReadAllBytes(path);
            Finish(null);
        }

        async Task Send(HttpRequestMessage req)
        {
            string error = null;
            try
            {
                using (HttpResponseMessage resp = await s_Http.SendAsync(req, m_Cancel.Token))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync();
                    Dictionary<string, string> h = new Dictionary<string, string>();
                    h["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> kv in resp.Headers.Concat(resp.Content.Headers))
                        h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    m_Headers = h;
                    m_Bytes = body;
                    if ((int)resp.StatusCode >= 400) error = (int)resp.StatusCode + " " + Reason(resp);
                }
            }
            catch (TaskCanceledException) { error = m_Cancel.IsCancellationRequested ? "Aborted" : "Request timeout"; }
            catch (Exception e) { error = e.Message; }
            Finish(error);
        }

        static string Reason(HttpResponseMessage r)
        {
            string n = r.StatusCode.ToString();
            if (n == ((int)r.StatusCode).ToString()) return r.ReasonPhrase ?? "";
            return System.Text.RegularExpressions.Regex.Replace(n, "(?<=[a-z])(?=[A-Z])", " ");
        }

        internal static bool AnyPending()
        {
            s_Pending.RemoveAll(w => w.m_Done);
            return s_Pending.Count > 0;
        }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !m_Done; } }
        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        /// <summary>
        /// progress, uploadProgress and bytesDownloaded stay at zero until the request ends and
        /// then jump to their final value, whereas Unity's WWW reports them growing during the
        /// transfer.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public float uploadProgress { get { return m_Done ? 1f : 0f; } }
        public int bytesDownloaded { get { return m_Done ? m_Bytes.Length : 0; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text
        {
            get
            {
                if (!m_Done) return "";
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
        public Texture2D texture
        {
            get
            {
                // The texture is created once and cached, so a read before isDone keeps a 2x2
                // texture that is never loaded later; Unity allocates a new Texture2D on every
                // read of this property.
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); if (m_Done) m_Texture.LoadImage(m_Bytes); }
                return m_Texture;
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done) return null;
                if (!m_BundleRead)
                {
                    m_BundleRead = true;
                    string name = url == null ? null : Path.GetFileNameWithoutExtension(url.Split('?')[0]);
                    m_Bundle = AssetBundle.FromBytes(m_Bytes, name);
                }
                return m_Bundle;
            }
        }
        public void Dispose()
        {
            if (!m_Done) m_Cancel.Cancel();
            s_Pending.Remove(this);
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width; m_Height = height; this.format = format;
        }
        public TextureFormat format { get; private set; }
        public bool LoadImage(byte[] data)
        {
            int w, h;
            // Only the width and height from the PNG or JPEG header are stored and no pixel data
            // is kept, while Unity decodes the whole image into the texture.
            if (!ImageSize(data, out w, out h)) { m_Width = m_Height = 8; return false; }
            m_Width = w; m_Height = h; format = TextureFormat.RGBA32;
            return true;
        }
        /// <summary>
        /// ReadPixels and Apply have empty bodies here; in Unity they copy pixels from the active
        /// render target and upload the pixel data to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// The PNG always has the texture's size (at least 1x1) with every byte zero, so it comes
        /// out black or fully transparent, with alpha unless the format is RGB24; Unity encodes the
        /// texture's real pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return Png.Encode(m_Width, m_Height, format != TextureFormat.RGB24); }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    if (m == 0xFF) { i++; continue; }
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    internal static class Png
    {
        static uint[] s_Crc;
        static uint Crc(byte[] type, byte[] data)
        {
            if (s_Crc == null)
            {
                s_Crc = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    s_Crc[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in type.Concat(data)) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = Encoding.ASCII.GetBytes(type);
            BE(s, (uint)data.Length); s.Write(t, 0, 4); s.Write(data, 0, data.Length); BE(s, Crc(t, data));
        }
        internal static byte[] Encode(int w, int h, bool alpha)
        {
            w = Math.Max(1, w); h = Math.Max(1, h);
            MemoryStream ihdr = new MemoryStream();
            BE(ihdr, (uint)w); BE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
            MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * (alpha ? 4 : 3)];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    // An AssetBundle here is a text: one line per object of its main asset, "path[:Component,...]",
    // where an Animation may list its clips, e.g. "Model_0:Animation(Init,Walk)" or "Music/Button_0/A:AudioSource".
    public sealed class AssetBundle : Object
    {
        GameObject m_Root;
        public Object mainAsset { get { return m_Root; } }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
        }
        public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }

        internal static AssetBundle FromBytes(byte[] bytes, string name)
        {
            string text;
            try { text = new UTF8Encoding(false, true).GetString(bytes ?? new byte[0]); }
            catch (Exception) { text = null; }
            // A file that is not valid UTF-8, holds a NUL or is blank is rejected with Unity's
            // invalid-bundle message, so a real Unity bundle, which is a binary archive, fails to
            // load here.
            if (text == null || text.IndexOf('\0') >= 0 || text.Trim().Length == 0)
            {
                Debug.LogError("The AssetBundle '" + name + "' can't be loaded because it is not a valid AssetBundle.");
                return null;
            }
            AssetBundle b = new AssetBundle { name = name ?? "" };
            b.m_Root = CEngineHost.CreatePrefab(string.IsNullOrEmpty(name) ? "Model" : name);
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int colon = line.IndexOf(':');
                string path = colon < 0 ? line : line.Substring(0, colon);
                Transform t = b.m_Root.transform;
                foreach (string part in path.Split('/'))
                {
                    if (part.Length == 0) continue;
                    Transform c = t.Find(part);
                    if (c == null)
                    {
                        GameObject g = CEngineHost.CreatePrefab(part);
                        g.transform.Attach(t);
                        c = g.transform;
                    }
                    t = c;
                }
                if (colon >= 0) foreach (string comp in SplitTop(line.Substring(colon + 1))) AddComponent(t.gameObject, comp.Trim());
            }
            return b;
        }

        static IEnumerable<string> SplitTop(string s)
        {
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0) { yield return s.Substring(start, i - start); start = i + 1; }
            }
            if (start < s.Length) yield return s.Substring(start);
        }

        static void AddComponent(GameObject g, string spec)
        {
            if (spec.Length == 0) return;
            int p = spec.IndexOf('(');
            string type = (p < 0 ? spec : spec.Substring(0, p)).Trim();
            string[] args = p < 0 ? new string[0] : spec.Substring(p + 1).TrimEnd(')').Split(',').Select(a => a.Trim()).Where(a => a.Length > 0).ToArray();
            Type t = typeof(Object).Assembly.GetType("UnityEngine." + type) ?? typeof(Object).Assembly.GetType("UnityEngine.UI." + type)
                ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (Exception) { return new Type[0]; } })
                    .FirstOrDefault(x => x.Name == type && typeof(Component).IsAssignableFrom(x));
            if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogWarning("The referenced script (" + type + ") on this Behaviour is missing!"); return; }
            Component c = g.GetComponent(t) ?? g.AddComponent(t);
            if (c is Animation)
            {
                Animation a = (Animation)c;
                foreach (string clip in args) a.AddClip(new AnimationClip { name = clip }, clip);
                if (a.clip == null && args.Length > 0) a.clip = a.GetClip(args[0]);
            }
            else if (c is AudioSource && ((AudioSource)c).clip == null) ((AudioSource)c).clip = new AudioClip { name = g.name };
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (m_Root == null) return null;
            // Any object in the tree can be found by its own name or by a slash path from the
            // root; in Unity a bundle only exposes its assets, so a child object of a prefab
            // cannot be loaded by name.
            GameObject g = m_Root.name == name ? m_Root : m_Root.transform.Subtree().FirstOrDefault(x => x.name == name);
            if (g == null) { Transform t = m_Root.transform.Find(name); g = t == null ? null : t.gameObject; }
            if (g == null) return null;
            if (type.IsInstanceOfType(g)) return g;
            return typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
        }
        public Object[] LoadAllAssets() { return m_Root == null ? new Object[0] : new Object[] { m_Root }; }
        /// <summary>
        /// Only the root's plain name is returned, where Unity lists the lowercase asset paths of
        /// everything in the bundle.
        /// </summary>
        public string[] GetAllAssetNames() { return m_Root == null ? new string[0] : new[] { m_Root.name }; }
        public bool Contains(string name) { return LoadAsset(name) != null; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && m_Root != null) Engine.DestroyNow(m_Root);
            m_Root = null;
            m_Destroyed = true;
        }
    }
}
