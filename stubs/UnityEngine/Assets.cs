// Stand-in for the Unity engine (UnityEngine): assets and Resources. There is no asset database:
// a TextAsset is read from Assets/Resources/<path> (.txt, .csv or .bytes) under the current folder,
// other assets are those the host registered with StandIn.Loop.AddResource; built-in resources are
// blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> builtin = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (StandIn.Loop.Resources.TryGetValue(path, out var asset) && asset is T found && found) return found;
            if (typeof(T) != typeof(TextAsset)) return null;
            foreach (var extension in new[] { ".txt", ".csv", ".bytes" })
            {
                // Only .txt, .csv and .bytes files are found here, while Unity also loads
                // TextAssets from other text extensions such as .json, .xml and .html.
                string file = Path.Combine("Assets", "Resources", path + extension);
                if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        /// <summary>Every live object of the type, loaded assets included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live.OfType<T>().ToArray();

        /// <summary>A blank placeholder named after the path, one per path.</summary>
        public static T GetBuiltinResource<T>(string path) where T : Object, new()
        {
            if (!builtin.TryGetValue(path, out var asset) || !asset) builtin[path] = asset = new T { name = Path.GetFileNameWithoutExtension(path) };
            return (T)asset;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class Mesh : Object { }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
            mainTextureOffset = source.mainTextureOffset;
        }
        public Vector2 mainTextureOffset { get; set; }
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        /// <summary>
        /// The texture format and mipChain arguments are ignored here. The texture only keeps a
        /// width-by-height array of colors.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.ARGB32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        /// <summary>
        /// Apply does nothing in this stub. In Unity it uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; set; }
    }

    public class AudioClip : Object { }

    /// <summary>A font file on disk.</summary>
    public class Font : Object
    {
        public Font(string name) { this.name = Path.GetFileNameWithoutExtension(name); path = name; }
        internal string path;
    }
}
