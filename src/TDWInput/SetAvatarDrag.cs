/*
 * Sets linear and angular drag through the avatar's SetDrag method once the base has found the
 * avatar.
 */
using UnityEngine;

namespace TDWInput
{
    public class SetAvatarDrag : AvatarRigidbodyCommand
    {
        public float drag;
        public float angular_drag = 0.05f;

        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            Avatar.SetDrag(drag, angular_drag);
        }
    }
}
