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

        /// <summary>
        /// Data that isn't a bundle is logged, and there is no bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                return new AssetBundle(Descriptors.Parse(binary));
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to read the data of the asset bundle: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Built once; null if the bundle has no such asset of that type.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!loaded.TryGetValue(name, out Object asset) && assets.TryGetValue(name, out JsonElement descriptor))
            {
                loaded[name] = asset = Descriptors.BuildAsset(descriptor);
            }
            return asset == null ? null : (T)Descriptors.As(asset, typeof(T));
        }

        /// <summary>
        /// The assets loaded from the bundle stay.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            destroyed = true;
        }
    }
}
