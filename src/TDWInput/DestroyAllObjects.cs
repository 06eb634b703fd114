/*
 * Clears every cache held by the scene root, or only warns when no scene exists yet. It reports
 * done in either case.
 */
using Newtonsoft.Json;
using TDW;

namespace TDWInput {
  public class DestroyAllObjects : Command {
    public override void Do() {
      if (TDW.SimulationManager.Instance.sceneRoot == null)
        SendLogMessages.LogWarning("Couldn't destroy objects because there isn't a scene yet.", GetType());
      else {
        TDW.SimulationManager.Instance.sceneRoot.ClearAllCaches();
      }
      isDone = true;
    }

  }
}
