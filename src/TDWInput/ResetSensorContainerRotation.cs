/*
 * Resets the chosen image sensor's rotation relative to its parent back to identity.
 */
using UnityEngine;

namespace TDWInput
{
    public class ResetSensorContainerRotation : SensorContainerCommand
    {
        protected override void DoSensor(ImageSensor sensor)
        {
            sensor.transform.localRotation = Quaternion.identity;
        }
    }
}
