/*
 * Moves the avatar to a cached object's position plus an offset, and can also copy the object's
 * rotation.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class FollowObject : AvatarCommand
    {
        public int object_id;
        public Vector3 position = Vector3.zero;
        public bool rotation;

        public override void Do()
        {
            bool success;
            var cachedObject = SimulationManager.Instance.sceneRoot.GetCachedObject(object_id, out success);
            // A missing object only logs a warning, and the command still completes with the
            // avatar unmoved.
            if (!success)
            {
                SendLogMessages.LogWarning("Could not find object in cache with ID: " + object_id, GetType());
            }
            else
            {
                // The offset is added in world space to the object's pivot and is not rotated with
                // the object.
                Avatar.transform.position = cachedObject.go.transform.position + position;
                if (rotation)
                {
                    Avatar.transform.rotation = cachedObject.go.transform.rotation;
                }
            }

            isDone = true;
        }
    }
}
