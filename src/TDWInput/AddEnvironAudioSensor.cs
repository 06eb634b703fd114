/*
 * Adds an EnvironAudioSensor through the shared audio-sensor command logic.
 */
using UnityEngine;

namespace TDWInput
{
    public class AddEnvironAudioSensor : AddAudioSensorCommand<EnvironAudioSensor>
    {
    }
}
