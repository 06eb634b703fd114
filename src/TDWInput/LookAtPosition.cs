/*
 * Points the chosen image sensor at a fixed world-space position.
 */
using UnityEngine;

namespace TDWInput
{
    public class LookAtPosition : SensorContainerCommand
    {
        public Vector3 position;

        protected override void DoSensor(ImageSensor sensor)
        {
            sensor.transform.LookAt(position);
        }
    }
}
