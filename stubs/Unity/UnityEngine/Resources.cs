// Stand-in for UnityEngine.Resources (Unity engine): Load gives a blank placeholder of the asked type (no art is loaded),
// or the asset the host registered under that path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: makes Load(path) return this asset. A GameObject becomes a prefab asset (outside the scene, no Update).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) go.m_IsPrefabAsset = true;
            s_Assets[Key(path, asset.GetType())] = asset;
            s_Assets[Key(path, null)] = asset;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_Assets.TryGetValue(Key(path, null), out Object registered) && !registered.m_Destroyed)
            {
                Object fit = Fit(registered, systemTypeInstance);
                if ((object)fit != null) return fit;
            }
            string key = Key(path, systemTypeInstance);
            if (s_Assets.TryGetValue(key, out Object cached) && !cached.m_Destroyed) return cached;
            // Where Unity's Resources.Load gives null for a path with no asset, this stub builds a
            // blank object of the asked type, named after the last path segment, and caches it so
            // later loads return the same one.
            Object placeholder = CreatePlaceholder(path, systemTypeInstance);
            if ((object)placeholder != null) s_Assets[key] = placeholder;
            return placeholder;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (KeyValuePair<string, Object> pair in s_Assets)
            {
                // Only assets added through Register are listed, whereas Unity loads every asset
                // found under the folder.
                if (pair.Key.EndsWith("|", StringComparison.Ordinal) && (pair.Key.StartsWith(prefix, StringComparison.Ordinal) || pair.Key == path + "|"))
                {
                    if (Fit(pair.Value, typeof(T)) is T item) list.Add(item);
                }
            }
            return list.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineState.FindObjects(typeof(T), true))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here, while Unity frees assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static void Reset()
        {
            s_Assets.Clear();
        }

        private static string Key(string path, Type type) => path + "|" + (type == null ? string.Empty : type.FullName);

        private static Object Fit(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        private static Object CreatePlaceholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                string goKey = Key(path, typeof(GameObject));
                if (!s_Assets.TryGetValue(goKey, out Object existing) || existing.m_Destroyed)
                {
                    GameObject created = new GameObject(name, true);
                    created.m_IsPrefabAsset = true;
                    s_Assets[goKey] = created;
                    existing = created;
                }
                GameObject go = (GameObject)existing;
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                if (type.IsAbstract || type.IsInterface) return go.GetComponent(type);
                return go.GetComponent(type) ?? go.AddComponentSilently(type);
            }
            if (type.IsAbstract) return null;
            if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(0, 0) { name = name };
                return Sprite.Create(texture, new Rect(0f, 0f, 0f, 0f), new Vector2(0.5f, 0.5f));
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
