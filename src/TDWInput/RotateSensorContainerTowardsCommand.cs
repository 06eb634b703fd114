/*
 * Turns an image sensor gradually toward a target rotation, at most speed degrees per run.
 * Subclasses supply the target either as a fixed quaternion or as the rotation that would face a
 * world position or a cached object. The face-a-point variants use Transform.LookAt only to
 * compute that rotation, then restore the sensor's rotation, so only the base's RotateTowards step
 * actually moves it.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public abstract class RotateSensorContainerTowards : SensorContainerCommand
    {
        public float speed = 3f;

        protected sealed override void DoSensor(ImageSensor sensor)
        {
            // Example: a target 90 degrees away with speed 3 takes thirty runs to reach.
            sensor.transform.rotation = Quaternion.RotateTowards(sensor.transform.rotation, GetTarget(sensor), speed);
        }
        protected abstract Quaternion GetTarget(ImageSensor sensor);
    }

    public class RotateSensorContainerTowardsObject : RotateSensorContainerTowards
    {
        public int object_id;
        public bool use_centroid = true;
        protected override Quaternion GetTarget(ImageSensor sensor)
        {
            bool success;
            var cachedObject = SimulationManager.Instance.sceneRoot.GetCachedObject(object_id, out success);

            if (!success)
            {
                SendLogMessages.LogError("Could not find object of ID " + object_id, GetType());
                // Returning the current rotation makes the step a no-op when the object is
                // missing.
                return sensor.transform.rotation;
            }

            var current = sensor.transform.rotation;
            sensor.transform.LookAt(use_centroid ? cachedObject.boundsPositions[CachedObjectBase.Points.CENTROID].position : cachedObject.go.transform.position);
            var rotation = sensor.transform.rotation;

            // Restoring matters, because otherwise LookAt would snap the sensor and RotateTowards
            // would find no angle left to cover.
            sensor.transform.rotation = current;
            return rotation;
        }
    }
    public class RotateSensorContainerTowardsPosition : RotateSensorContainerTowards
    {
        public Vector3 position = Vector3.zero;
        protected override Quaternion GetTarget(ImageSensor sensor)
        {
            var current = sensor.transform.rotation;
            sensor.transform.LookAt(position);
            var rotation = sensor.transform.rotation;
            sensor.transform.rotation = current;
            return rotation;
        }
    }

    public class RotateSensorContainerTowardsRotation : RotateSensorContainerTowards
    {
        public Quaternion rotation = Quaternion.identity;
        protected override Quaternion GetTarget(ImageSensor sensor)
        {
            return rotation;
        }
    }
}
