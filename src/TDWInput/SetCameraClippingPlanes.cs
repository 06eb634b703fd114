/*
 * Passes near and far clip distances to the avatar's SetCameraClippingPlanes method, defaulting to
 * 0.1 and 100.
 */
using UnityEngine;

namespace TDWInput
{
    public class SetCameraClippingPlanes : AvatarCommand
    {
        public float near = 0.1f;
        public float far = 100f;

        public override void Do()
        {
            Avatar.SetCameraClippingPlanes(near, far);
            isDone = true;
        }
    }
}
