/*
 * Derives reverb settings from the room. Reflectivity rises with room volume, and brightness rises
 * with the share of the room not filled by the rotated bounds of cached models.
 */
using System.Linq;
using UnityEngine;

namespace TDWInput {
  public class SetReverbSpaceSimple : CreateReverbSpaceCommand {
    public float min_room_volume = 27f;
    public float max_room_volume = 1000f;

    protected override void CreateReverbSpace(ResonanceAudioRoom reverbSpace) {
      var roomVolume = ComputeVolume(reverbSpace.size);
      // The remap is linear and unclamped. With the defaults, 27 maps to 0, 513.5 to 1 and 1000 to
      // 2, and volumes outside that range fall outside 0..2.
      reverbSpace.reflectivity = Remap(roomVolume, min_room_volume, max_room_volume, 0f, 2f);

      var objVolumes = TDW.SimulationManager.Instance.sceneRoot
        .GetCachedObjects<TDW.CachedModel>()
        .Sum(co => ComputeVolume(new RotatedBounds(co.gameObject).Extents));
      var spaceEmpty = 1f - objVolumes / roomVolume;
      // Maps the empty fraction onto -1..1. Example: objects filling 25% give spaceEmpty 0.75 and
      // brightness 0.5.
      reverbSpace.reverbBrightness = (2f * spaceEmpty) - 1f;
    }

    float ComputeVolume(Vector3 bounds)
    {
        return bounds.x * bounds.y * bounds.z;
    }

    float Remap(float value, float fromMin, float fromMax, float toMin, float toMax)
    {
        float t = (value - fromMin) / (fromMax - fromMin);
        return (toMax - toMin) * t + toMin;
    }
  }
}
