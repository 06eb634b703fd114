/*
 * Waits until Resources.UnloadUnusedAssets completes over the following frames. It then forces a
 * garbage collection and only after that marks the command done.
 */
using UnityEngine;
using System.Collections;

namespace TDWInput
{
    /// <summary>Unloads all unused assets.</summary>
    public class UnloadUnusedAssets : Command
    {
        public override void Do()
        {
            TDW.SimulationManager.Instance.StartCoroutine(Unload());
        }

        private IEnumerator Unload()
        {
            yield return Resources.UnloadUnusedAssets();
            System.GC.Collect();
            isDone = true;
        }
    }
}
