// Plain stand-in of the Unity engine: Resources reads the plain descriptors in the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// Resources/path.json, built once; null if there is no such asset of that type.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        internal static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue(path, out Object asset) || asset == null)
            {
                JsonElement? descriptor = Descriptors.Read(Path.Combine("Resources", path + ".json"));
                if (descriptor == null) return null;
                cache[path] = asset = Descriptors.BuildAsset(descriptor.Value);
            }
            return Descriptors.As(asset, type);
        }

        /// <summary>
        /// A plain instance named after the resource.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            T resource = (T)Activator.CreateInstance(typeof(T), true);
            resource.name = path;
            return resource;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }
}
