/*
 * Maps each bundle category to the static unload method of the AssetBundleCommand type for its
 * asset type, then calls the one chosen by bundle_type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    /// <summary>Unload asset bundles of a given type. See "AssetBundleType" in `command.py`</summary>
    public class UnloadAssetBundles : Command
    {
        public enum AssetBundleType
        {
            models,
            materials,
            scenes,
            skyboxes,
            humanoids,
            humanoid_animations
        }

        /// <summary>
        /// Models and humanoids both map to the GameObject type, and materials and skyboxes both
        /// map to Material. So each pair calls the same unload method.
        /// </summary>
        private static readonly Dictionary<AssetBundleType, System.Action> UNLOAD_ACTIONS = new Dictionary<AssetBundleType, System.Action>
        {
            { AssetBundleType.models, AssetBundleCommand<GameObject>.UnloadAssetBundles },
            { AssetBundleType.materials, AssetBundleCommand<Material>.UnloadAssetBundles },
            { AssetBundleType.scenes, AssetBundleCommand<string>.UnloadAssetBundles },
            { AssetBundleType.skyboxes, AssetBundleCommand<Material>.UnloadAssetBundles },
            { AssetBundleType.humanoids, AssetBundleCommand<GameObject>.UnloadAssetBundles },
            { AssetBundleType.humanoid_animations, AssetBundleCommand<AnimationClip>.UnloadAssetBundles },
        };

        /// <summary>The type. This determines which asset bundles to unload.</summary>
        public AssetBundleType bundle_type;

        /// <summary>Unload an asset bundle.</summary>
        public override void Do()
        {
            // The indexer throws KeyNotFoundException for any value outside the six listed, and
            // then isDone is never set.
            UNLOAD_ACTIONS[bundle_type]?.Invoke();
            isDone = true;
        }
    }
}
