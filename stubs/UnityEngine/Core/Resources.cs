// Stand-in for UnityEngine's Resources and TextAsset (engine not available here): prefabs from the placeholder scenes, text files from Resources/.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        // Set by stubs/Scenes: the prefab (asset) of that name, or null.
        public static Func<string, GameObject> prefabProvider;

        public static Object Load(string path)
        {
            GameObject prefab = prefabProvider != null ? prefabProvider(path) : null;
            if (prefab is not null) return prefab;
            return LoadText(path);
        }

        /// <summary>
        /// Any T other than TextAsset, Object, GameObject or a component type gives null here;
        /// Unity's Resources.Load also loads other asset kinds, such as textures and audio.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset)) return LoadText(path) as T;
            if (typeof(T) == typeof(Object)) return Load(path) as T;
            GameObject prefab = prefabProvider != null ? prefabProvider(path) : null;
            if (prefab is null) return null;
            if (typeof(T) == typeof(GameObject)) return prefab as T;
            return typeof(Component).IsAssignableFrom(typeof(T)) ? prefab.GetComponent(typeof(T)) as T : null;
        }

        // Resources/<path>.* under the program's folder.
        private static TextAsset LoadText(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, file + ".*");
            if (found.Length == 0) return null;
            Array.Sort(found, StringComparer.Ordinal);
            TextAsset asset = new TextAsset(File.ReadAllBytes(found[0]));
            asset.name = file;
            return asset;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
    }
}
