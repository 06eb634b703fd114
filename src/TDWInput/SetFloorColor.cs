using UnityEngine;

namespace TDWInput {
  public class SetFloorColor : FloorCommand {
    public Color color;

    protected override void DoFloor(GameObject floor) {
      // Includes renderers on child objects.
      Renderer[] floorRenderers = floor.GetComponentsInChildren<Renderer>();
      foreach (Renderer floorRenderer in floorRenderers) {
        // For each texture in the renderer, change the color
        Material[] textures = floorRenderer.materials;
        foreach (Material texture in textures) {
          // Only affects shaders that have a _Color property.
          texture.SetColor("_Color", color);
        }
      }
    }
  }
}
