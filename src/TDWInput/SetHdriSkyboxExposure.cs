/*
 * Sets the skybox material's _Exposure and refreshes the environment lighting to match.
 */
using TDW;
using UnityEngine;

namespace TDWInput {
  public class SetHdriSkyboxExposure : Command {
    public float exposure;

    public override void Do() {
      RenderSettings.skybox.SetFloat("_Exposure", exposure);
      DynamicGI.UpdateEnvironment();
      isDone = true;
    }
  }
}
