/*
 * Sets the main texture tiling on each floor renderer. Reading Renderer.material gives that
 * renderer its own copy of the material.
 */
using UnityEngine;

namespace TDWInput {
  public class SetFloorTextureScale : FloorCommand {
    public Vector2 scale = Vector2.one;
    protected override void DoFloor(GameObject floor) {
      foreach (Renderer floorRenderer in floor.GetComponentsInChildren<Renderer>()) {
          floorRenderer.material.mainTextureScale = scale;
      }
    }
  }
}
