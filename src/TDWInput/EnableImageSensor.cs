/*
 * Turns the chosen image sensor on or off, calling Enable or Disable according to enable.
 */
using UnityEngine;

namespace TDWInput
{
    public class EnableImageSensor : SensorContainerCommand
    {
        public bool enable = true;

        protected override void DoSensor(ImageSensor sensor)
        {
            if (enable)
            {
                sensor.Enable();
            }
            else
            {
                sensor.Disable();
            }
        }
    }
}
