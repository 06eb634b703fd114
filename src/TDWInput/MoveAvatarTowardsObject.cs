using TDW;
using UnityEngine;

namespace TDWInput
{
    public class MoveAvatarTowardsObject : MoveAvatarTowards
    {
        public int object_id;
        public Vector3 offset;
        public bool use_centroid = true;

        protected override Vector3 GetTarget()
        {
            bool success;
            var cachedObject = SimulationManager.Instance.sceneRoot.GetCachedObject(object_id, out success);
            if (!success)
            {
                SendLogMessages.LogError("Could not find object of ID " + object_id, GetType());
                // For a missing ID the target is the avatar's own position, so it stays where it is.
                return Avatar.transform.position;
            }
            // The offset is subtracted: a centroid at (5,0,0) with offset (1,0,0) gives a target
            // of (4,0,0).
            return (use_centroid ? cachedObject.boundsPositions[CachedObjectBase.Points.CENTROID].position : cachedObject.go.transform.position) - offset;
        }
    }
}
