/*
 * Global flag that defaults to true. Setting it only stores the value.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class SetImgPassEncoding : GlobalBooleanCommand<SetImgPassEncoding> {
    protected override void ProcessToggle() {
    }

    protected override bool GetDefaultValue() {
      return true;
    }
  }
}
