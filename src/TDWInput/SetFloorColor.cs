/*
 * Sets the _Color property on every material of every renderer on each floor and its children.
 */
using UnityEngine;

namespace TDWInput {
  public class SetFloorColor : FloorCommand {
    public Color color;

    protected override void DoFloor(GameObject floor) {
      Renderer[] floorRenderers = floor.GetComponentsInChildren<Renderer>();
      foreach (Renderer floorRenderer in floorRenderers) {
        // For each material in the renderer, change the color
        Material[] materials = floorRenderer.materials;
        foreach (Material material in materials) {
          material.SetColor("_Color", color);
        }
      }
    }
  }
}
