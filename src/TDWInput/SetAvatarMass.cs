/*
 * Sets the mass of the rigidbody on the avatar's root GameObject.
 */
using UnityEngine;

namespace TDWInput
{
    public class SetAvatarMass : AvatarRigidbodyCommand
    {
        public float mass;

        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            rigidbody.mass = mass;
        }
    }
}
