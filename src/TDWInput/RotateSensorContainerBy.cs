/*
 * Rotates the image sensor by angle about an axis, always passing true for the space flag that
 * RotateAvatarBy takes from is_world.
 */
using UnityEngine;

namespace TDWInput
{
    public class RotateSensorContainerBy : SensorContainerCommand
    {
        public Utils.Axis axis;

        public float angle;

        protected override void DoSensor(ImageSensor sensor)
        {
            sensor.transform.RotateBy(axis, angle, true);
        }
    }
}
