/*
 * Loads the Flex FluidPrimitive prefab through the shared loading path and caches the instance as
 * a fluid object under the given ID.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class LoadFlexFluidFromResources : LoadGameObjectFromResources {
    private const string DIRECTORY = "Flex";

    protected override string GetPath() {
      return System.IO.Path.Combine(DIRECTORY, "FluidPrimitive");
    }

    protected override void CacheObject(GameObject go, int id) {
      SimulationManager.Instance.sceneRoot.CacheFluidObject(go, id);
    }
  }
}
