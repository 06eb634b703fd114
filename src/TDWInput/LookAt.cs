/*
 * Turns the chosen image sensor to face a cached object's pivot or its bounds centroid.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class LookAt : SensorContainerCommand
    {
        public int object_id;
        public bool use_centroid;
        protected override void DoSensor(ImageSensor sensor)
        {
            bool success;
            var cachedObject = SimulationManager.Instance.sceneRoot.GetCachedObject(object_id, out success);
            if (!success)
            {
                SendLogMessages.LogError("Could not find object of ID " + object_id, GetType());
                // After logging, this returns early, and the base Do still marks the command done.
                return;
            }
            // Transform.LookAt aims the sensor's forward axis at the point, using world up.
            sensor.transform.LookAt(use_centroid ? cachedObject.boundsPositions[CachedObjectBase.Points.CENTROID].position : cachedObject.go.transform.position);
        }
    }
}
