/*
 * Drives depth-of-field focus from a cached object: the base finds the object and measures its
 * distance from the image sensor. Subclasses then turn that distance into the new focus distance
 * on the global post-process profile.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using TDW;

namespace TDWInput
{
    public abstract class FocusOnObjectCommand : SensorContainerCommand
    {
        public int object_id;

        public bool use_centroid;

        protected sealed override void DoSensor(ImageSensor sensor)
        {
            bool success;
            var cachedObject = SimulationManager.Instance.sceneRoot.GetCachedObject(object_id, out success);
            if(!success)
            {
                SendLogMessages.LogWarning("Object of ID " + object_id + " not found.", GetType());

                // The base Do also marks the command done after DoSensor returns.
                isDone = true;
                return;
            }

            DepthOfField dof;
            SimulationManager.Instance.postProcessVolume.profile.TryGetSettings(out dof);
            // use_centroid selects the bounds centroid instead of the transform pivot, which can
            // differ when a mesh's pivot is off-center.
            var focus = use_centroid ? cachedObject.boundsPositions[CachedObjectBase.Points.CENTROID].position
                : cachedObject.go.transform.position;

            var distance = Vector3.Distance(sensor.transform.position, focus);

            // Subclasses get the current DepthOfField so they can interpolate from its existing
            // focus distance.
            dof.focusDistance.value = GetFocusDistance(dof, distance);
        }

        protected abstract float GetFocusDistance(DepthOfField d, float distance);
    }
}
