using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// A command that uses an asset of type T from an asset bundle. Loaded assets are cached by name, one
    /// cache for each T.
    /// </summary>
    public abstract class AssetBundleCommand<T> : Command
    {
        /// <summary>A loaded asset and its bundle.</summary>
        public class CachedAsset
        {
            public AssetBundle bundle;
            public T obj;
        }

        public static readonly Dictionary<string, CachedAsset> cache = new Dictionary<string, CachedAsset>();
        private static readonly HttpClient client = new HttpClient();

        /// <summary>The name of the asset.</summary>
        public string name;
        /// <summary>The URL of the asset bundle: a local file (file://) or a download (http, https).</summary>
        public string url;

        /// <summary>
        /// Unloads every bundle of this kind and empties the cache. Assets already in use are kept.
        /// </summary>
        public static void UnloadAssetBundles()
        {
            foreach (CachedAsset asset in cache.Values)
            {
                asset.bundle.Unload(false);
            }
            cache.Clear();
        }

        /// <summary>
        /// Unless name is cached: loads the bundle at url, reading a local file at once or waiting for the
        /// download, and caches the asset that getAsset takes from it. A failed download is logged; a bundle that
        /// can't be had or opened, or that has no such asset, is not cached.
        /// </summary>
        protected IEnumerator Load(Func<AssetBundle, T> getAsset)
        {
            if (cache.ContainsKey(name))
            {
                yield break;
            }
            Uri uri = new Uri(url);
            AssetBundle bundle = null;
            if (uri.IsFile)
            {
                bundle = AssetBundle.LoadFromFile(uri.LocalPath);
            }
            else
            {
                Task<byte[]> download = client.GetByteArrayAsync(uri);
                while (!download.IsCompleted)
                {
                    yield return null;
                }
                try
                {
                    bundle = AssetBundle.LoadFromMemory(download.Result);
                }
                catch (AggregateException e)
                {
                    SendLogMessages.LogError(e.GetBaseException().Message, GetType());
                }
            }
            T asset = bundle == null ? default : getAsset(bundle);
            if (asset != null)
            {
                cache[name] = new CachedAsset { bundle = bundle, obj = asset };
            }
        }
    }
}
