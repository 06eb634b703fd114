/*
 * Sets the avatar's world rotation directly to the given quaternion.
 */
using UnityEngine;

namespace TDWInput
{
    public class RotateAvatarTo : AvatarCommand
    {
        public Quaternion rotation;

        public override void Do()
        {
            Avatar.transform.rotation = rotation;
            isDone = true;
        }
    }
}
