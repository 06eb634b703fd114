/*
 * Sets whether the avatar's root rigidbody is kinematic and whether it uses gravity; both flags
 * default to false.
 */
using UnityEngine;

namespace TDWInput
{
    public class SetAvatarKinematicState : AvatarRigidbodyCommand
    {
        public bool is_kinematic;
        public bool use_gravity;
        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            rigidbody.isKinematic = is_kinematic;
            rigidbody.useGravity = use_gravity;
        }
    }
}
