/*
 * Global flag that defaults to false. Setting it only stores the value.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class SetLegacyShaders : GlobalBooleanCommand<SetLegacyShaders> {
    protected override bool GetDefaultValue() {
      return false;
    }

    protected override void ProcessToggle() {
    }
  }
}
