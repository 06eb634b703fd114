/*
 * Shifts the avatar's world position by the given offset, without going through physics.
 */
using UnityEngine;

namespace TDWInput
{
    public class TeleportAvatarBy : AvatarCommand
    {
        public Vector3 position;

        public override void Do()
        {
            Avatar.transform.position += position;
            isDone = true;
        }
    }
}
