// Stands in for the Unity engine API: assets (textures, materials, clips...), Resources and AssetBundle.
// Assets load from JSON prefab files when present, else as blank placeholders; no art or sound exists.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        internal Texture2D() : this(0, 0) { }
        /// <summary>
        /// Each call builds a new 4x4 texture, whereas Unity hands back one shared built-in
        /// texture; the same holds for blackTexture below.
        /// </summary>
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.white)); return t; } }
        public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.black)); return t; } }
        static Color[] Fill(int n, Color c) { Color[] a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return Color.clear;
            // Out-of-range coordinates are always clamped here, while Unity clamps or repeats them
            // according to wrapMode, which this stub ignores.
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return m_pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors) { if (colors.Length == m_pixels.Length) m_pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        public void Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; }
        /// <summary>
        /// Reports success for any non-empty bytes without decoding them, so the size and pixels
        /// stay as they were; Unity decodes PNG or JPG data and resizes the texture to the image.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        /// <summary>
        /// Always gives an empty array, where Unity returns the encoded PNG bytes.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) { return new RenderTexture(width, height, depth); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = Create(texture, rect, pivot);
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_shaders.TryGetValue(name, out s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
    }

    // A material keeps the values set on it.
    public class Material : Object
    {
        [NonSerialized] Dictionary<string, object> m_values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_values = new Dictionary<string, object>(source.m_values);
        }
        internal Material() { }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public int passCount { get { return 1; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        T Get<T>(string n, T d) { object v; return m_values.TryGetValue(n, out v) && v is T t ? t : d; }
        /// <summary>
        /// True only for names already set on this material, while Unity answers from the
        /// properties the shader declares.
        /// </summary>
        public bool HasProperty(string n) { return m_values.ContainsKey(n); }
        public void SetColor(string n, Color c) { m_values[n] = c; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetFloat(string n, float v) { m_values[n] = v; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetInt(string n, int v) { m_values[n] = (float)v; }
        public int GetInt(string n) { return (int)Get(n, 0f); }
        public void SetVector(string n, Vector4 v) { m_values[n] = v; }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public void SetTexture(string n, Texture t) { m_values[n] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetPass(int pass) { }
        public void EnableKeyword(string k) { m_values["#" + k] = true; }
        public void DisableKeyword(string k) { m_values.Remove("#" + k); }
        public bool IsKeywordEnabled(string k) { return m_values.ContainsKey("#" + k); }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation counts as finished at once with progress 1, unlike Unity, where
        /// asynchronous work completes over later frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    // Resources.Load reads <streamingAssetsPath>/Resources/<path>.json when present, else answers a placeholder.
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object found;
            if (s_cache.TryGetValue(key, out found) && found) return found;
            string file = Path.Combine(Application.streamingAssetsPath, "Resources", path + ".json");
            PrefabData data = File.Exists(file) ? PrefabFile.TryLoad(file) : null;
            // A missing file does not give null as it does in Unity: AssetFactory builds a blank
            // asset of the asked type, and only abstract or non-Object types come back null.
            found = AssetFactory.Make(type, Path.GetFileName(path), data);
            s_cache[key] = found;
            return found;
        }
        /// <summary>
        /// Always empty, while Unity loads every asset under the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        internal static void ClearCache() { s_cache.Clear(); }
    }

    // Blank assets, named after the asset, of the kind asked for.
    internal static class AssetFactory
    {
        public static Object Make(Type type, string assetName, PrefabData data)
        {
            string name = Path.GetFileNameWithoutExtension(assetName ?? "");
            GameObject prefab = data != null ? data.root : null;
            Object named = data != null && type != null ? data.Find(assetName, type) : null;
            if (named != null) return named;
            if (type == null || type == typeof(Object) || type == typeof(GameObject))
            {
                return prefab ?? GameObject.CreateAsset(name, true);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = prefab ?? GameObject.CreateAsset(name, true);
                return go.GetComponent(type);
            }
            if (type == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(4, 4) { name = name };
                return Sprite.Create(tex, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    public class AssetBundleManifest : Object
    {
        internal string m_folder;
        // The bundle files found under the manifest's folder, relative paths with '/', .manifest files skipped.
        public string[] GetAllAssetBundles()
        {
            if (m_folder == null || !Directory.Exists(m_folder)) return new string[0];
            List<string> list = new List<string>();
            foreach (string f in Directory.GetFiles(m_folder, "*", SearchOption.AllDirectories))
            {
                if (f.EndsWith(".manifest", StringComparison.OrdinalIgnoreCase)) continue;
                list.Add(Path.GetRelativePath(m_folder, f).Replace('\\', '/'));
            }
            list.Sort(StringComparer.Ordinal);
            return list.ToArray();
        }
        /// <summary>
        /// No dependencies are ever reported, unlike Unity, which reads them from the manifest.
        /// </summary>
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
        public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        internal Object[] m_all;
        public Object asset { get { return m_asset; } }
        public Object[] allAssets { get { return m_all ?? new[] { m_asset }; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        public AssetBundle assetBundle { get { return m_bundle; } }
    }

    // A bundle file here is a JSON prefab; any other file or a missing one gives a placeholder bundle.
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_loaded = new Dictionary<string, AssetBundle>();
        string m_path;
        PrefabData m_data;
        GameObject m_prefab { get { return m_data != null ? m_data.root : null; } }
        readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            AssetBundle b;
            // Loading the same file again returns the cached bundle, and a missing or non-prefab
            // file still yields a placeholder bundle; Unity returns null in both cases.
            if (s_loaded.TryGetValue(full, out b) && b) return b;
            b = new AssetBundle { m_path = full, name = Path.GetFileName(path) };
            if (File.Exists(full)) b.m_data = PrefabFile.TryLoad(full);
            s_loaded[full] = b;
            return b;
        }
        /// <summary>
        /// The crc argument is ignored, whereas Unity checks it against the file when it is
        /// nonzero.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return LoadFromFile(path); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { m_bundle = LoadFromFile(path) }; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in new List<AssetBundle>(s_loaded.Values)) b.Unload(unloadAllObjects);
            s_loaded.Clear();
            Resources.ClearCache();
        }

        public bool isStreamedSceneAssetBundle { get { return false; } }
        /// <summary>
        /// Always true, where Unity reports whether the bundle holds the named asset.
        /// </summary>
        public bool Contains(string assetName) { return true; }

        public T LoadAsset<T>(string assetName) where T : Object { return LoadAsset(assetName, typeof(T)) as T; }
        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public Object LoadAsset(string assetName, Type type)
        {
            if (type == typeof(AssetBundleManifest))
            {
                return new AssetBundleManifest { m_folder = Path.GetDirectoryName(m_path), name = assetName };
            }
            string key = type.FullName + ":" + assetName;
            Object found;
            if (m_assets.TryGetValue(key, out found) && found) return found;
            found = AssetFactory.Make(type, assetName, m_data);
            m_assets[key] = found;
            return found;
        }
        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object { return new AssetBundleRequest { m_asset = LoadAsset<T>(assetName) }; }
        public AssetBundleRequest LoadAssetAsync(string assetName, Type type) { return new AssetBundleRequest { m_asset = LoadAsset(assetName, type) }; }

        public Object[] LoadAllAssets()
        {
            List<Object> all = new List<Object>();
            if (m_data != null)
            {
                if (m_prefab != null) all.Add(m_prefab);
                all.AddRange(m_data.assets);
            }
            if (all.Count == 0) all.Add(LoadAsset(Path.GetFileNameWithoutExtension(name), typeof(GameObject)));
            return all.ToArray();
        }
        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAllAssets()) if (o is T t) list.Add(t);
            return list.ToArray();
        }
        public AssetBundleRequest LoadAllAssetsAsync() { Object[] all = LoadAllAssets(); return new AssetBundleRequest { m_all = all, m_asset = all.Length > 0 ? all[0] : null }; }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (Object o in LoadAllAssets()) names.Add(o.name.ToLowerInvariant());
            return names.ToArray();
        }
        public string[] GetAllScenePaths() { return new string[0]; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_assets.Values) if (o) o.DestroyNow();
                if (m_data != null)
                {
                    if (m_prefab) m_prefab.DestroyNow();
                    foreach (Object o in m_data.assets) o.DestroyNow();
                }
            }
            m_assets.Clear();
            if (m_path != null && s_loaded.TryGetValue(m_path, out AssetBundle b) && ReferenceEquals(b, this)) s_loaded.Remove(m_path);
            m_destroyed = true;
        }
    }
}
