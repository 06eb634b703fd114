/*
 * Turns the avatar so its forward axis points along the given world direction.
 */
using UnityEngine;

namespace TDWInput
{
    public class SetAvatarForward : AvatarCommand
    {
        public Vector3 forward = Vector3.forward;

        public override void Do()
        {
            Avatar.transform.forward = forward;
            isDone = true;
        }
    }
}
