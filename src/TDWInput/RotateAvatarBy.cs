/*
 * Rotates the avatar by angle about the chosen axis, in world or local space according to
 * is_world.
 */
using UnityEngine;

namespace TDWInput
{
    public class RotateAvatarBy : AvatarCommand
    {
        public Utils.Axis axis = Utils.Axis.yaw;

        public float angle;

        public bool is_world = true;

        public override void Do()
        {
            Avatar.transform.RotateBy(axis, angle, is_world);
            isDone = true;
        }
    }
}
