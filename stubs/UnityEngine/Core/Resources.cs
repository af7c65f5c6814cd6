// Stand-in for Unity's UnityEngine.Resources and the asset types TextAsset, Sprite, AudioClip:
// prefabs come from builders registered with Host.RegisterPrefab, other assets from files under
// <app dir>/Resources/ (text -> TextAsset, image -> Sprite, sound -> AudioClip), cached per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] TextExt = { ".json", ".txt", ".bytes" }, ImageExt = { ".png", ".jpg" }, SoundExt = { ".wav", ".ogg", ".mp3" };

        internal static void Reset() { cache.Clear(); }
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var hit)) return hit;
            Object asset = Host.BuildPrefab(path);
            if (asset == null)
            {
                string dir = Path.GetDirectoryName(Path.Combine(Root, path)), file = Path.GetFileName(path);
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir))
                        if (string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)
                            && (asset = FromFile(f, path)) != null) break;
            }
            if (asset != null) cache[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        // Every asset of type T among the files directly in the folder (the game loads sprites only).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            var names = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var f in Directory.GetFiles(Path.Combine(Root, path))) names.Add(Path.GetFileNameWithoutExtension(f));
            foreach (var n in names)
                if (Load(path + "/" + n) is T t) found.Add(t);
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static Object FromFile(string file, string path)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant(), n = Path.GetFileNameWithoutExtension(file);
            if (Array.IndexOf(TextExt, ext) >= 0)
                return new TextAsset(File.ReadAllText(file)) { name = n };
            if (Array.IndexOf(ImageExt, ext) >= 0)
                return new Sprite { name = n };
            if (Array.IndexOf(SoundExt, ext) >= 0)
                return new AudioClip { name = path, length = ext == ".wav" ? WavLength(file) : 1f };
            return null;
        }

        // The data chunk's size over the header's byte rate (the game's WAV files are well formed).
        static float WavLength(string file)
        {
            var b = File.ReadAllBytes(file);
            int i = 12;
            while (!(b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a')) i += 8 + BitConverter.ToInt32(b, i + 4);
            return (float)BitConverter.ToInt32(b, i + 4) / BitConverter.ToInt32(b, 28);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
