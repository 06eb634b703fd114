/*
 * Gives all floor colliders one shared PhysicMaterial, held by the scenes manager, with the
 * requested friction and bounciness.
 */
using UnityEngine;

namespace TDWInput {
  public class SetFloorPhysicMaterial : FloorCommand {
    public float dynamic_friction;
    public float static_friction;
    public float bounciness;

    protected override void DoFloor(GameObject floor) {
      // The material is created only once and then reused. Each run overwrites its values, so
      // colliders set by earlier runs change as well.
      if(TDW.Singleton<TDW.TDWScenesManager>.Instance.floorPhysicMaterial == null) {
        TDW.Singleton<TDW.TDWScenesManager>.Instance.floorPhysicMaterial = new PhysicMaterial();
      }
      TDW.Singleton<TDW.TDWScenesManager>.Instance.floorPhysicMaterial.dynamicFriction = dynamic_friction;
      TDW.Singleton<TDW.TDWScenesManager>.Instance.floorPhysicMaterial.staticFriction = static_friction;
      TDW.Singleton<TDW.TDWScenesManager>.Instance.floorPhysicMaterial.bounciness = bounciness;

      var colliders = floor.GetComponentsInChildren<Collider>();
        foreach (Collider floorCollider in colliders) {
          floorCollider.sharedMaterial = TDW.Singleton<TDW.TDWScenesManager>.Instance.floorPhysicMaterial;
        }
    }
  }
}
