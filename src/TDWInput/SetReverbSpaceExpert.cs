/*
 * Reverb room whose reflectivity, gain in decibels, reverb time and brightness come straight from
 * the command's fields. The base class has already set size and surfaces.
 */
using UnityEngine;

namespace TDWInput {
  public class SetReverbSpaceExpert : CreateReverbSpaceCommand {

    public float reflectivity = 1f;
    public float reverb_gain;
    public float reverb_time = 1f;
    public float reverb_brightness = 0.5f;

    protected override void CreateReverbSpace(ResonanceAudioRoom reverbSpace) {
      reverbSpace.reflectivity = reflectivity;
      reverbSpace.reverbGainDb = reverb_gain;
      reverbSpace.reverbTime = reverb_time;
      reverbSpace.reverbBrightness = reverb_brightness;
    }
  }
}
