/*
 * Sets the avatar's world position directly, without going through its rigidbody.
 */
using UnityEngine;

namespace TDWInput
{
    public class TeleportAvatarTo : AvatarCommand
    {
        public Vector3 position;

        public override void Do()
        {
            Avatar.transform.position = position;
            isDone = true;
        }
    }
}
