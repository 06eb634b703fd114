/*
 * Sets the image sensor's world rotation, not its local rotation, to the given quaternion.
 */
using UnityEngine;

namespace TDWInput
{
    public class RotateSensorContainerTo : SensorContainerCommand
    {
        public Quaternion rotation;

        protected override void DoSensor(ImageSensor sensor)
        {
            sensor.transform.rotation = rotation;
        }
    }
}
