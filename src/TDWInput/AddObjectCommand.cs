using System.Collections;
using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// A command that adds an object made from a cached asset: the asset is loaded once per name, then the
    /// object is made, initialized and ended. End sets isDone, also when there is no object.
    /// </summary>
    public abstract class AddObjectCommand<T> : AssetBundleCommand<T> where T : Object
    {
        protected T obj;

        protected abstract T Instantiate();

        protected abstract void InitObject();

        protected abstract void End(T obj);

        public override void Do()
        {
            TDW.SimulationManager.Instance.StartCoroutine(Add());
        }

        private IEnumerator Add()
        {
            yield return Load(bundle => bundle.LoadAsset<T>(name));
            // A bundle that gives no object leaves obj null for End to report.
            if (cache.TryGetValue(name, out CachedAsset asset) && asset.obj != null)
            {
                obj = Instantiate();
                InitObject();
            }
            End(obj);
        }
    }
}
