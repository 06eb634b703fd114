/*
 * Sets the collision detection mode on every rigidbody in the avatar and its children.
 */
using UnityEngine;

namespace TDWInput
{
    public class SetAvatarCollisionDetectionMode : AvatarCommand
    {
        public DetectionMode mode = DetectionMode.continuous_dynamic;

        public override void Do()
        {
            var rigidBodies = Avatar.GetComponentsInChildren<Rigidbody>();
            foreach (var r in rigidBodies)
            {
                // The cast depends on DetectionMode values sharing CollisionDetectionMode's
                // numbering.
                r.collisionDetectionMode = (CollisionDetectionMode)mode;
            }
            isDone = true;
        }
    }
}
