/*
 * Assigns a material from the asset-bundle cache, found by name, to every renderer under each
 * floor.
 */
using UnityEngine;

namespace TDWInput {
  public class SetFloorMaterial : FloorCommand {
    public string name;

    protected override void DoFloor(GameObject floor) {
      // The check runs once per floor, so an unloaded name logs one error per floor and changes
      // nothing.
      if (!AssetBundleCommand<Material>.cache.ContainsKey(name)) {
        SendLogMessages.LogError("Material hasn't been loaded: " + name, GetType());
        return;
      }

      Renderer[] floorRenderers = floor.GetComponentsInChildren<Renderer>();
      foreach (Renderer floorRenderer in floorRenderers) {
        floorRenderer.material = AssetBundleCommand<Material>.cache[name].obj;
      }
    }
  }
}
