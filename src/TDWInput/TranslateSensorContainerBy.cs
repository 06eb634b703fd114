/*
 * Moves the chosen image sensor by move_by in its parent's space, so repeated calls add up.
 */
using UnityEngine;

namespace TDWInput
{
    public class TranslateSensorContainerBy : SensorContainerCommand
    {
        public Vector3 move_by = Vector3.zero;

        protected override void DoSensor(ImageSensor sensor)
        {
            sensor.transform.localPosition += move_by;
        }
    }
}
