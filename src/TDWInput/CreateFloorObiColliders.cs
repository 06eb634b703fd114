/*
 * Has the Obi manager create colliders for each object tagged floor.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class CreateFloorObiColliders : FloorCommand {
    protected override void DoFloor(GameObject floor) {
      Singleton<TDW.Obi.ObiManager>.Instance.CreateObiColliders(floor);
    }
  }
}
