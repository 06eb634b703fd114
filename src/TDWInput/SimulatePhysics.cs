/*
 * Global flag that defaults to true. Setting it only stores the value.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class SimulatePhysics : GlobalBooleanCommand<SimulatePhysics> {
    protected override bool GetDefaultValue() {
      return true;
    }

    protected override void ProcessToggle() {
    }
  }
}
