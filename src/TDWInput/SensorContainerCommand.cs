/*
 * Resolves which of the avatar's sensors to act on and passes it to DoSensor only if it is an
 * ImageSensor. The default name takes the avatar's ImageSensor property directly, and any other
 * name is looked up with GetSensor. A missing or non-image sensor logs a warning, and every path
 * ends with the command marked done.
 */
using TDW;

namespace TDWInput
{
    public abstract class SensorContainerCommand : AvatarCommand
    {
        private const string DEFAULT_SENSOR_NAME = "SensorContainer";
        public string sensor_name = DEFAULT_SENSOR_NAME;

        public sealed override void Do()
        {
            bool success;
            SensorBase sensor;
            if(sensor_name == DEFAULT_SENSOR_NAME)
            {
                sensor = Avatar.ImageSensor;
                success = true;
            }
            else
            {
                sensor = Avatar.GetSensor(sensor_name, out success);
            }

            if (!success)
            {
                SendLogMessages.LogWarning("Avatar " + avatar_id + " does not have a sensor named " + sensor_name, GetType());
            }
            else
            {
                if (!(sensor is ImageSensor))
                {
                    SendLogMessages.LogWarning("Sensor " + sensor.name + " is not an ImageSensor.", GetType());
                }
                else
                {
                    DoSensor((ImageSensor)sensor);
                }
            }

            isDone = true;
        }

        protected abstract void DoSensor(ImageSensor sensor);
    }
}
