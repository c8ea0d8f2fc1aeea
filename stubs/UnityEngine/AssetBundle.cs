// Stands in for UnityEngine.AssetBundle: a named bundle whose GameObject assets come from the
// prefab builders the host registered with EngineHost.RegisterPrefab.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        internal AssetBundle(string bundleName)
        {
            name = bundleName;
        }

        // Host side: true once Unload has been called.
        public bool unloaded { get; private set; }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        // Only GameObject assets exist; anything else, an unknown name or an unloaded bundle gives null.
        public Object LoadAsset(string name, Type type)
        {
            if (unloaded || name == null || type == null || !type.IsAssignableFrom(typeof(GameObject)))
            {
                return null;
            }
            // Unity hands out the same asset object for repeated loads of one name.
            if (_loaded.TryGetValue(name, out Object asset) && asset != null)
            {
                return asset;
            }
            GameObject prefab = EngineLoop.BuildPrefab(name);
            if (prefab == null)
            {
                return null;
            }
            _loaded[name] = prefab;
            return prefab;
        }

        // Unload(true) also destroys the assets loaded from the bundle; instances made from them stay.
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _loaded.Values)
                {
                    if (asset != null)
                    {
                        Destroy(asset);
                    }
                }
            }
            _loaded.Clear();
        }
    }
}
