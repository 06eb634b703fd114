/*
 * Light commands that each forward their fields to a single LightManager call and then report
 * done. Commands that target one directional light inherit an index from DirectionalLightCommand.
 * The point-light command adjusts all point lights at once.
 */
using UnityEngine;

namespace TDWInput {
  public class AdjustDirectionalLightIntensityBy : DirectionalLightCommand {
    public float intensity;

    public override void Do() {
      TDW.Singleton<TDW.LightManager>.Instance.AdjustDirectionalLightIntensityBy(index, intensity);
      isDone = true;
    }
  }

  public class AdjustPointLightsIntensityBy : Command {
    public float intensity;

    public override void Do() {
      TDW.Singleton<TDW.LightManager>.Instance.AdjustPointLightsIntensityBy(intensity);
      isDone = true;
    }
  }

  public abstract class DirectionalLightCommand : Command {
    /// <summary>
    /// Selects the directional light to act on and is passed unchanged to LightManager.
    /// </summary>
    public int index;
  }

  public class ResetDirectionalLightRotation : DirectionalLightCommand {
    public override void Do() {
      TDW.Singleton<TDW.LightManager>.Instance.ResetDirectionalLightRotation(index);
      isDone = true;
    }
  }

  public class RotateDirectionalLightBy : DirectionalLightCommand {
    public float angle;
    /// <summary>
    /// Rotation uses yaw when no axis is given.
    /// </summary>
    public Utils.Axis axis = Utils.Axis.yaw;

    public override void Do() {
      TDW.Singleton<TDW.LightManager>.Instance.RotateDirectionalLightBy(index, angle, axis);
      isDone = true;
    }
  }

    public class SetDirectionalLightColor : DirectionalLightCommand {
        public Color color;

        public override void Do() {
            TDW.Singleton<TDW.LightManager>.Instance.SetDirectionalLightColor(index, color);
            isDone = true;
        }
    }
}
