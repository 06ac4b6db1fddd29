// Stand-in for Unity 4's Resources: Load(path, type) reads Resources/<path>.json from the
// program's folder, makes an inactive GameObject named after the path's last segment, adds the
// component asked for and fills its serialized fields from the JSON by name. No file, or a type
// that is not a component (textures, fonts: there is no art here), loads null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + ":" + systemTypeInstance.FullName;
            Object loaded;
            if (s_loaded.TryGetValue(key, out loaded) && loaded)
                return loaded;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!typeof(Component).IsAssignableFrom(systemTypeInstance) || !File.Exists(file))
                return null;
            GameObject go = new GameObject(Path.GetFileName(path));
            go.SetActive(false);
            Component component = go.AddComponent(systemTypeInstance);
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                Serialization.FillFromJson(component, doc.RootElement);
            s_loaded[key] = component;
            return component;
        }

        public static void UnloadUnusedAssets()
        {
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        internal static void ClearCache()
        {
            s_loaded.Clear();
        }
    }
}
