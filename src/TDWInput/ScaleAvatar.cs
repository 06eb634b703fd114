/*
 * Scales the avatar's transform by scale_factor through the ScaleBy extension method.
 */
using UnityEngine;

namespace TDWInput
{
    public class ScaleAvatar : AvatarCommand
    {
        public Vector3 scale_factor = Vector3.one;

        public override void Do()
        {
            Avatar.transform.ScaleBy(scale_factor);
            isDone = true;
        }
    }
}
