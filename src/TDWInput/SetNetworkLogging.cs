/*
 * Global flag that defaults to false. Setting it only stores the value.
 */
using TDW;

namespace TDWInput {
  public class SetNetworkLogging : GlobalBooleanCommand<SetNetworkLogging> {
    protected override bool GetDefaultValue() {
      return false;
    }

    protected override void ProcessToggle() {
    }
  }
}
