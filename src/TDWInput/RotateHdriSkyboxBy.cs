using TDW;
using UnityEngine;

namespace TDWInput {
  public class RotateHdriSkyboxBy : Command {
    public float angle;

    public override void Do() {
      float rotation = RenderSettings.skybox.GetFloat("_Rotation");
      // The sign is dropped, so rotation only increases. Example: 350 + 20 = 370, which becomes
      // 10, while exactly 360 stays 360.
      angle = Mathf.Abs(angle);
      float newRotation = rotation + angle;
      if (newRotation > 360) {
        newRotation %= 360;
      }
      RenderSettings.skybox.SetFloat("_Rotation", newRotation);

      // Also rotate the sun, otherwise direction of shadows doesn't correspond to direction of light sources in skybox.
      RenderSettings.sun.transform.RotateBy(Utils.Axis.yaw, -angle, true);

      // Recomputes ambient lighting from the rotated skybox.
      DynamicGI.UpdateEnvironment();
      isDone = true;
    }
  }
}
