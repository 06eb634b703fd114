/*
 * Global flag that defaults to true only on Linux. Setting it only stores the value.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class UsePreSignedUrls : GlobalBooleanCommand<UsePreSignedUrls> {
    protected override bool GetDefaultValue() {
      return SystemInfo.operatingSystemFamily == OperatingSystemFamily.Linux;
    }

    protected override void ProcessToggle() {
    }
  }
}
