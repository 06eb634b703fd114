// Plain stand-in of the Unity engine: an asset bundle is one plain descriptor file {"assets": {"<name>": {...}}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, JsonElement> assets;
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        private AssetBundle(JsonElement descriptor)
        {
            assets = descriptor.GetProperty("assets").EnumerateObject()
                .ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (File.Exists(path)) return LoadFromMemory(File.ReadAllBytes(path));
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return new AssetBundle(Descriptors.Parse(binary));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        /// <summary>
        /// Built once; null if the bundle has no such asset of that type.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if (!loaded.TryGetValue(name, out Object asset) && assets.TryGetValue(name, out JsonElement descriptor))
            {
                loaded[name] = asset = Descriptors.BuildAsset(descriptor);
            }
            return asset == null ? null : Descriptors.As(asset, type);
        }

        /// <summary>
        /// With unloadAllLoadedObjects, the assets loaded from the bundle are destroyed too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loaded.Values) Destroy(asset);
            }
            destroyed = true;
        }
    }
}
