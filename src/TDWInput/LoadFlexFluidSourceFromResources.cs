/*
 * Works like the fluid loader but loads the Flex FluidSourceMesh prefab. The instance is cached
 * through the same fluid-object call, by ID.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class LoadFlexFluidSourceFromResources : LoadGameObjectFromResources {
    private const string DIRECTORY = "Flex";

    protected override string GetPath() {
      return System.IO.Path.Combine(DIRECTORY, "FluidSourceMesh");
    }

    protected override void CacheObject(GameObject go, int id) {
      SimulationManager.Instance.sceneRoot.CacheFluidObject(go, id);
    }
  }
}
