// Stand-in for the Unity engine: Resources.Load/LoadAll over the Resources folder, and the asset types.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

    public class TextAsset : Object {
        public string text { get; internal set; }
    }

    public class Texture : Object {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture {
    }

    public class AudioClip : Object {
    }

    public static class Resources {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> byPath = new Dictionary<string, Object>();
        /// <summary>
        /// Only these three extensions are ever found here, while Unity's Resources folders also
        /// load other asset types.
        /// </summary>
        static readonly string[] extensions = { ".txt", ".png", ".ogg" };

        internal static void Clear() {
            cache.Clear();
            byPath.Clear();
        }

        internal static string Normalize(string path) {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        public static Object Load(string path) {
            string key = Normalize(path);
            if (Engine.assets.TryGetValue(key, out GameObject prefab)) return prefab;
            string cacheKey = Engine.ResourcesFolder + "|" + key.ToLowerInvariant();
            if (byPath.TryGetValue(cacheKey, out Object known)) return known;
            int slash = key.LastIndexOf('/');
            string folder = slash < 0 ? "" : key.Substring(0, slash);
            string file = key.Substring(slash + 1);
            foreach (string f in Files(folder)) {
                if (string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)) {
                    return byPath[cacheKey] = LoadFile(f);
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path) {
            List<Object> found = new List<Object>();
            foreach (string f in Files(Normalize(path))) found.Add(LoadFile(f));
            return found.ToArray();
        }

        // The loadable files directly in that folder (its name matched ignoring case), sorted by name.
        static List<string> Files(string folder) {
            List<string> dirs = new List<string>();
            if (Directory.Exists(Engine.ResourcesFolder)) dirs.Add(Engine.ResourcesFolder);
            if (folder.Length > 0) {
                foreach (string part in folder.Split('/')) {
                    List<string> next = new List<string>();
                    foreach (string dir in dirs) {
                        foreach (string sub in Directory.GetDirectories(dir)) {
                            if (string.Equals(Path.GetFileName(sub), part, StringComparison.OrdinalIgnoreCase)) next.Add(sub);
                        }
                    }
                    dirs = next;
                }
            }
            List<string> files = new List<string>();
            foreach (string dir in dirs) {
                foreach (string f in Directory.GetFiles(dir)) {
                    if (Array.IndexOf(extensions, Path.GetExtension(f).ToLowerInvariant()) >= 0) files.Add(f);
                }
            }
            files.Sort((a, b) => {
                int byName = StringComparer.OrdinalIgnoreCase.Compare(Path.GetFileName(a), Path.GetFileName(b));
                return byName != 0 ? byName : StringComparer.Ordinal.Compare(a, b);
            });
            return files;
        }

        static Object LoadFile(string file) {
            string full = Path.GetFullPath(file);
            if (cache.TryGetValue(full, out Object cached)) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant()) {
                case ".txt":
                    asset = new TextAsset { text = File.ReadAllText(file) };
                    break;
                // A PNG yields only its width and height, read big-endian from bytes 16 to 23, and
                // stays 0 by 0 for a shorter file; Unity loads the image's pixels into the
                // Texture2D.
                case ".png":
                    Texture2D texture = new Texture2D();
                    byte[] header = new byte[24];
                    int read;
                    using (FileStream stream = File.OpenRead(file)) read = stream.ReadAtLeast(header, 24, false);
                    if (read == 24) {
                        texture.width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
                        texture.height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
                    }
                    asset = texture;
                    break;
                // An .ogg file gives an empty AudioClip with no sound data, where Unity's clip
                // holds the sound.
                default:
                    asset = new AudioClip();
                    break;
            }
            asset.name = name;
            cache[full] = asset;
            return asset;
        }
    }
}
