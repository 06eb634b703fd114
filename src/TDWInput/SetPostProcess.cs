using TDW;
using UnityEngine;

namespace TDWInput {
  public class SetPostProcess : GlobalBooleanCommand<SetPostProcess> {
    protected override void ProcessToggle() {
      // Toggles the global volume as well as each avatar's post-process layers.
      SimulationManager.Instance.postProcessVolume.enabled = value;

      /* From https://docs.unity3d.com/Packages/com.unity.postprocessing@2.1/manual/Profiles.html
        * "having the post-processing enabled on the same Game Object as the profile, 
        * this is also necessary in order to see updates to post-processing overrides 
        * at runtime. Unity only checks the profile's dirtiness on OnEnable." 
        * */
      if (TDW.SimulationManager.Instance.sceneRoot != null) {
        // Only avatars that exist now are updated. Avatars created later are not touched here.
        foreach (AvatarBase avatar in SimulationManager.Instance.sceneRoot.avatars.Values) {
          for (int layerIndex = 0; layerIndex < avatar.PostProcessLayers.Length; layerIndex++) {
            avatar.PostProcessLayers[layerIndex].enabled = value;
          }
        }
      }

    }

    protected override bool GetDefaultValue() {
      return true;
    }
  }
}
