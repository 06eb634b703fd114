/*
 * Passes Obi collision-material settings to the Obi manager for each floor. The settings are
 * friction, stickiness and stick distance, plus one combine mode for friction and one for
 * stickiness.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class SetFloorObiCollisionMaterial : FloorCommand {
    /// <summary>
    /// Both frictions default to 0.3, and stickiness and stick distance default to 0.
    /// </summary>
    public float dynamic_friction = 0.3f;
    public float static_friction = 0.3f;
    public float stickiness;
    public float stick_distance;
    public TDW.Obi.MaterialCombineMode friction_combine;
    public TDW.Obi.MaterialCombineMode stickiness_combine;

    protected override void DoFloor(GameObject floor) {
      Singleton<TDW.Obi.ObiManager>.Instance.SetCollisionMaterial(floor,
                                                              dynamic_friction, static_friction, 
                                                              stickiness, stick_distance, 
                                                              friction_combine, stickiness_combine);
    }
  }
}
